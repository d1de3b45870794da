/*
 * Feeds landmark positions for a hand and landmark index through the hand filter's UpdatePos, then
 * checks its smoothing, jump rejection, reset and per-joint settings. Each hand and landmark pair
 * keeps its own state, and the first sample for a pair is returned unchanged.
 */
using UnityEngine;
using Xunit;

public class HandFilterTests : SceneTest
{
    [Fact]
    public void UpdatePosSmoothsEachLandmarkOfEachHand()
    {
        Frames();
        var start = new Vector3(0.3f, 1.2f, 0.2f);
        var moved = new Vector3(0.34f, 1.2f, 0.2f);
        Assert.Equal(start, scene.hands.UpdatePos(1, 2, start));
        // Worked numbers: moving from 0.3 toward 0.34 gives 0.3156, so 39 percent of the 0.04 step
        // is taken.
        Assert.Equal(0.3156f, scene.hands.UpdatePos(1, 2, moved).x, 4);
        // Hand 2 and landmark 21 have their own fresh state, so the moved point passes through
        // unchanged.
        Assert.Equal(moved, scene.hands.UpdatePos(2, 2, moved));
        Assert.Equal(moved, scene.hands.UpdatePos(1, 21, moved));
    }

    [Fact]
    public void AJumpIsRejectedThenFollowedGraduallyWhenItPersists()
    {
        Frames();
        var start = new Vector3(0f, 1f, 0f);
        var far = new Vector3(0.5f, 1f, 0f);
        scene.hands.UpdatePos(1, 2, start);
        // A jump of 0.5 is held at the last output for five calls. The sixth call moves 0.045,
        // which is 9 percent of the way.
        for (int i = 0; i < 5; i++) Assert.Equal(start, scene.hands.UpdatePos(1, 2, far));
        Assert.Equal(0.045f, scene.hands.UpdatePos(1, 2, far).x, 4);
        Assert.Contains(logs, l => l.StartsWith("[Jump Detected] LeftHand Index: 2 (Thumb_MCP)"));

        Vector3 filtered = start;
        for (int i = 0; i < 100; i++) filtered = scene.hands.UpdatePos(1, 2, far);
        Assert.Equal(0.5f, filtered.x, 2);

        scene.hands.ResetHandFilters();
        Assert.Equal(start, scene.hands.UpdatePos(1, 2, start));
    }

    [Fact]
    public void GlobalSettingChangesReachEveryJointWithoutCompounding()
    {
        Frames();
        scene.hands.globalSmoothingFactor = 0.5f;
        Frames();
        scene.hands.globalSmoothingFactor = 0.6f;
        Frames();
        scene.hands.ForceUpdateSettings();

        // 0.420 and 0.780 are 0.7 and 1.3 times the latest 0.6, so they are not built on the
        // earlier 0.5.
        Assert.Equal("Index 0: Smooth=0.420, Threshold=0.080, Velocity=2.0", scene.hands.GetFilterStatus(1, 0));
        Assert.Equal("Index 2: Smooth=0.600, Threshold=0.100, Velocity=2.0", scene.hands.GetFilterStatus(1, 2));
        Assert.Equal("Index 8: Smooth=0.780, Threshold=0.120, Velocity=2.0", scene.hands.GetFilterStatus(2, 8));
    }
}
