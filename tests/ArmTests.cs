/*
 * Drives the arm controller and its UI in the shared demo scene, runs frames, then reads the human
 * pose muscles back to check what each setter, slider and range handle wrote. Each test runs a
 * frame first so the scene is updated before input changes, and another after so the changes reach
 * the pose.
 */
using UnityEngine;
using Xunit;

public class ArmTests : SceneTest
{
    [Fact]
    public void ArmMusclesAreWrittenIntoThePoseAndTheHipIsPinned()
    {
        Frames();
        scene.arms.SetLeftArmDirectMuscleValue(0.5f);
        scene.arms.SetRightArmByAngle(120f);
        scene.arms.SetLeftArmFrontBackByAngle(-100f);
        scene.arms.SetRightForearmStretchMuscleValue(3f);
        scene.arms.hip.localPosition = new Vector3(0.3f, 0.2f, 0f);
        // The inputs take effect only on this frame. Angles past the ends are expected to arrive
        // clamped at 1 or -1, and the hip's offset of (0.3, 0.2) is expected to be replaced with x
        // back at 0.
        Frames();

        float[] muscles = Muscles();
        Assert.Equal(0.5f, muscles[39]);
        Assert.Equal(1f, muscles[48]);
        Assert.Equal(-1f, muscles[40]);
        Assert.Equal(1f, muscles[51]);
        Assert.Equal(0f, muscles[49]);
        Assert.Equal(new Vector3(0f, 0.8787938f, 0f), scene.arms.hip.localPosition);
    }

    [Fact]
    public void ValueSlidersDriveBothArmsOrOnlyTheLeftOneWhenNotSynced()
    {
        Frames();
        scene.armUI.armUpDownSlider.value = 120f;
        scene.armUI.SetSyncMode(false);
        // Sync is turned off only after the up-down slider moved, so the stretch change should
        // reach one arm alone and leave the other side's stretch muscle at 0.
        scene.armUI.forearmStretchSlider.value = -80f;
        Frames();

        float[] muscles = Muscles();
        Assert.Equal(1f, muscles[39]);
        Assert.Equal(1f, muscles[48]);
        Assert.Equal(-1f, muscles[42]);
        Assert.Equal(0f, muscles[51]);
    }

    [Fact]
    public void DraggingARangeHandleRescalesTheValueSliderAndTheArmFollows()
    {
        Frames();
        scene.armUI.SetArmUpDownValue(30f);
        scene.armUpDownRange.minHandle.value = 0f;
        Frames();

        Assert.Equal((0f, 120f), scene.armUI.GetArmUpDownRange());
        // Moving the min handle from the default -60 to 0 is expected to rescale the slider to 60
        // and the muscle to 1/3, so the value is not simply kept.
        Assert.Equal(60f, scene.armUI.armUpDownSlider.value);
        Assert.Equal(1f / 3f, Muscles()[39], 4);
    }

    [Fact]
    public void RangeHandlesDoNotCrossAndResetAllRestoresTheRangeThroughTheEvent()
    {
        Frames();
        scene.armUpDownRange.maxHandle.value = 30f;
        // Moving the min handle past the max leaves it at the max, so the range collapses to the
        // single value 30.
        scene.armUpDownRange.minHandle.value = 90f;

        Assert.Equal(30f, scene.armUpDownRange.minHandle.value);
        Assert.Equal((30f, 30f), scene.armUI.GetArmUpDownRange());

        scene.armUI.ResetAll();
        Assert.Equal((-60f, 120f), scene.armUI.GetArmUpDownRange());
        Assert.Equal(-60f, scene.armUI.armUpDownSlider.value);
    }
}
