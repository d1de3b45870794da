// Stand-in for the engine's humanoid animation types (Animator, Avatar, HumanPoseHandler,
// HumanPose, HumanBodyBones, AvatarIKGoal). No animation system: an Avatar is the map from humanoid
// bones to the scene's transforms, and a humanoid pose is 95 muscle values kept per avatar root, so
// that every handler on the same root reads what another wrote.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine,
        Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm,
        RightLowerArm, LeftHand, RightHand, LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal,
        LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal,
        LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal,
        RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal,
        RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest, LastBone
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Avatar : Object
    {
        internal readonly Dictionary<HumanBodyBones, Transform> bones;
        public Avatar(Dictionary<HumanBodyBones, Transform> bones) { this.bones = bones; }
    }

    public class Animator : Behaviour
    {
        public Avatar avatar;

        public Transform GetBoneTransform(HumanBodyBones bone) =>
            avatar != null && avatar.bones.TryGetValue(bone, out Transform t) ? t : null;

        /// <summary>Back to the bind pose: every muscle at 0.</summary>
        public void Rebind() => HumanPoseHandler.Muscles(transform).Initialize();
    }

    public struct HumanPose
    {
        public float[] muscles;
    }

    public class HumanPoseHandler
    {
        private static readonly ConditionalWeakTable<Transform, float[]> poses = new ConditionalWeakTable<Transform, float[]>();
        private readonly Transform root;

        public HumanPoseHandler(Avatar avatar, Transform root) { this.root = root; }

        internal static float[] Muscles(Transform root) => poses.GetValue(root, _ => new float[95]);

        public void GetHumanPose(ref HumanPose pose) => pose.muscles = (float[])Muscles(root).Clone();

        public void SetHumanPose(ref HumanPose pose) => pose.muscles.CopyTo(Muscles(root), 0);
    }
}
