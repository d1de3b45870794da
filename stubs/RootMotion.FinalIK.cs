// Stand-in for RootMotion.FinalIK's BipedIK. The IK solver is not rebuilt: it records each goal's
// position and weight, which the solver would reach for.
using System.Collections.Generic;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class BipedIK : MonoBehaviour
    {
        private readonly Dictionary<AvatarIKGoal, Vector3> positions = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, float> weights = new Dictionary<AvatarIKGoal, float>();

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => positions[goal] = position;
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => weights[goal] = weight;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => positions.GetValueOrDefault(goal);
        public float GetIKPositionWeight(AvatarIKGoal goal) => weights.GetValueOrDefault(goal);
    }
}
