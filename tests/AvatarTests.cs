/*
 * Moves the avatar root or single bones below the floor, or sets a face value, then runs frames
 * and checks what the foot IK, head turning and grounding code did to the rig. The foot IK weights
 * are read from the scene's BipedIK after each frame, so each phase of the first test sees the
 * result of the move just before it.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

public class AvatarTests : SceneTest
{
    private Transform Root => scene.animator.transform;

    [Fact]
    public void AFootBelowTheFloorGetsItsIKTargetThereAndDisableFeetReleasesBoth()
    {
        BipedIK ik = scene.bipedIK;
        // Lowering the root by 0.05 puts the left foot under the floor, which should give it full
        // weight and a target.
        Root.position = new Vector3(0f, -0.05f, 0f);
        Frames();
        Assert.Equal(1f, ik.GetIKPositionWeight(AvatarIKGoal.LeftFoot));
        Assert.Equal(new Vector3(-0.09f, 0.1051996f, 0f), ik.GetIKPosition(AvatarIKGoal.LeftFoot));

        Root.position = Vector3.zero;
        Frames();
        Assert.Equal(0f, ik.GetIKPositionWeight(AvatarIKGoal.LeftFoot));

        Root.position = new Vector3(0f, -0.05f, 0f);
        // Even with the foot still below the floor, DisableFeet is expected to leave both foot
        // weights at 0.
        scene.feet.DisableFeet();
        Frames();
        Assert.Equal(0f, ik.GetIKPositionWeight(AvatarIKGoal.LeftFoot));
        Assert.Equal(0f, ik.GetIKPositionWeight(AvatarIKGoal.RightFoot));
    }

    [Fact]
    public void HeadAndNeckTurn45And10DegreesAUnit()
    {
        // Worked numbers: a yaw of 1 turns forward (0,0,1) by 45 degrees for the head, giving x =
        // -sin 45 = -0.70711 and z = 0.70711, and by 10 degrees for the neck, giving -0.17365 and
        // 0.98481.
        scene.face.values["HeadYaw"] = 1f;
        Frames();

        Vector3 head = scene.head.head.localRotation * new Vector3(0f, 0f, 1f);
        Vector3 neck = scene.head.neck.localRotation * new Vector3(0f, 0f, 1f);
        Assert.Equal(-0.70711f, head.x, 4);
        Assert.Equal(0.70711f, head.z, 4);
        Assert.Equal(-0.17365f, neck.x, 4);
        Assert.Equal(0.98481f, neck.z, 4);
    }

    [Fact]
    public void StandingWithAToeBelowTheFloorLiftsTheHipsUntilThatToeIsAtFootOffset()
    {
        Root.position = new Vector3(0f, -0.15f, 0f);
        Frames();
        Assert.Equal(0.1f, Bone(HumanBodyBones.LeftToes).position.y, 4);
    }

    [Fact]
    public void OnlyTorsoBonesCountWhenTheBodyLeansPastTheFeet()
    {
        // Pitching the spine 90 degrees lays the torso forward. With the root 1 down, the hips are
        // expected to end at 0.1, so only torso bones decide the lift.
        Bone(HumanBodyBones.Spine).localRotation = Quaternion.Euler(90f, 0f, 0f);
        Root.position = new Vector3(0f, -1f, 0f);
        Frames();
        Assert.Equal(0.1f, Bone(HumanBodyBones.Hips).position.y, 4);
    }

    [Fact]
    public void AKneeBelowTheFloorTakesTheElseOffsetBranch()
    {
        Frames();
        // The knee is put 0.05 under the floor and the foot is moved off it, so the knee is lifted
        // to 0.1 through the other offset case.
        Bone(HumanBodyBones.RightLowerLeg).position = new Vector3(0.09f, -0.05f, 0f);
        Bone(HumanBodyBones.RightFoot).localPosition = new Vector3(0f, 0.15f, -0.35f);
        Frames();
        Assert.Equal(0.1f, Bone(HumanBodyBones.RightLowerLeg).position.y, 4);
    }
}
