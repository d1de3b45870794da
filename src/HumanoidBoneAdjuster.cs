/*
 * Each frame after animation, raises the hips bone so the character's lowest tracked bone stays
 * above a floor height. When hcm reports isStable, all bones except arms and fingers are scanned:
 * if a foot or toe is lowest, the hips rise only when it is below zero; if another bone is lowest,
 * they rise when it is under 0.12. Otherwise only the torso bones are scanned, using the same 0.12
 * rule. The animator from Start and an assigned hcm are both required.
 */
using UnityEngine;

public class HumanoidBoneAdjuster : MonoBehaviour
{
    private Animator animator;
    private HumanBodyBones lowestBone;
    [SerializeField] private float footOffset = 0.1f;
    [SerializeField] private float elseOffset = 0.1f;

    public HumanoidCenterOfMass hcm;

    void Start()
    {
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            return; // Exit if the Animator component is not found.
        }
    }

    /// <summary>
    /// LateUpdate runs after the Animator has posed the bones, so this lift is applied on top of
    /// this frame's animated pose.
    /// </summary>
    void LateUpdate()
    {
        AdjustHipPosition();
    }

    private void AdjustHipPosition()
    {
        if (hcm.isStable)
        {
            // Starting at float.MaxValue makes the first found bone the minimum; if no bone
            // transform exists, lowestY stays huge and nothing is adjusted.
            float lowestY = float.MaxValue;
            bool lowestIsFoot = false;
            // Start at HumanBodyBones.Hips (index 0)
            for (int i = 0; i < (int)HumanBodyBones.LastBone; i++)
            {
                HumanBodyBones currentBone = (HumanBodyBones)i;

                // Skip arm bones
                if (IsArmBone(currentBone))
                {
                    continue;
                }

                Transform bone = animator.GetBoneTransform(currentBone);
                if (bone != null)
                {
                    float boneY = bone.position.y;

                    if (boneY < lowestY)
                    {
                        lowestY = boneY;
                        lowestBone = currentBone;
                        // Because the comparison is strict, the earlier enum index wins on ties,
                        // and the foot flag always describes the current minimum.
                        lowestIsFoot = currentBone == HumanBodyBones.LeftFoot || currentBone == HumanBodyBones.RightFoot || currentBone == HumanBodyBones.LeftToes || currentBone == HumanBodyBones.RightToes;
                    }
                }
            }

            // Adjust hips position based on the lowest bone's Y-coordinate.
            if (lowestIsFoot)
            {
                if (lowestY < 0f)
                {
                    Transform hips = animator.GetBoneTransform(HumanBodyBones.Hips);
                    if (hips != null)
                    {
                        Vector3 hipsPosition = hips.position;
                        // Example: a toe at -0.03 with footOffset 0.1 lifts the hips by 0.13.
                        float height = Mathf.Abs(lowestY);
                        height += footOffset;
                        hipsPosition.y += height;
                        hips.position = hipsPosition;
                    }
                }
            }
            else
            {
                // Bones other than feet use a 0.12 threshold instead of zero, so a knee or hip
                // resting slightly above the ground is still lifted.
                if (lowestY < 0.12f)
                {
                    Transform hips = animator.GetBoneTransform(HumanBodyBones.Hips);
                    if (hips != null)
                    {
                        Vector3 hipsPosition = hips.position;
                        // Example: a bone at 0.05 with elseOffset 0.1 lifts the hips by 0.05; a
                        // bone at -0.02 lifts them by 0.12.
                        hipsPosition.y += elseOffset - lowestY;
                        hips.position = hipsPosition;
                    }
                }
            }
        }
        else
        {
            // Limbs are ignored here, so only the hips, spine and chest chain is kept clear; a
            // missing UpperChest transform is simply skipped.
            float lowestY = float.MaxValue;
            // 检查 Hips、Spine、Chest 和 UpperChest 骨骼
            foreach (HumanBodyBones bone in new HumanBodyBones[] 
            { 
                HumanBodyBones.Hips,
                HumanBodyBones.Spine,
                HumanBodyBones.Chest,
                HumanBodyBones.UpperChest
            })
            {
                Transform boneTransform = animator.GetBoneTransform(bone);
                if (boneTransform != null)
                {
                    float boneY = boneTransform.position.y;

                    if (boneY < lowestY)
                    {
                        lowestY = boneY;
                        lowestBone = bone;
                    }
                }
            }

            // 如果最低骨骼的高度低于 0.12，调整 Hips 的位置
            if (lowestY < 0.12f)
            {
                Transform hips = animator.GetBoneTransform(HumanBodyBones.Hips);
                if (hips != null)
                {
                    Vector3 hipsPosition = hips.position;
                    hipsPosition.y += elseOffset - lowestY;
                    hips.position = hipsPosition;
                }
            }
        }
    }

    /// <summary>
    /// Relies on the numeric order of HumanBodyBones: the arms and the fingers are two ranges, with
    /// the toes, eyes and jaw between them.
    /// </summary>
    private bool IsArmBone(HumanBodyBones bone)
    {
        // Skipped bones are in the ranges from HumanBodyBones.LeftUpperArm to HumanBodyBones.RightHand
        // and from HumanBodyBones.LeftThumbProximal to HumanBodyBones.RightLittleDistal
        return (bone >= HumanBodyBones.LeftUpperArm && bone <= HumanBodyBones.RightHand) || (bone >= HumanBodyBones.LeftThumbProximal && bone <= HumanBodyBones.RightLittleDistal);
    }
}
