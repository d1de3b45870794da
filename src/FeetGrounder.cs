/*
 * Each LateUpdate keeps either foot from going below a fixed world height. A foot below that
 * height has its BipedIK target moved to the same x and z at that height, with full position
 * weight. A foot at or above it has its position weight set to 0, which leaves the foot to the
 * animation.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class FeetGrounder : MonoBehaviour
{
    public BipedIK bipedIK;
    public Transform footTargetBipedLeft;
    public Transform footTargetBipedRight;
    public Transform leftFoot;
    public Transform rightFoot;
    /// <summary>
    /// LateUpdate does nothing while this is false; DisableFeet clears it and sets both foot
    /// weights to 0.
    /// </summary>
    public bool enabled;

    private void LateUpdate()
    {
        if(!enabled) return;
        if (leftFoot.position.y < 0.1051996)
        {
            footTargetBipedLeft.position = new Vector3(leftFoot.position.x, 0.1051996f, leftFoot.position.z);
            bipedIK.SetIKPosition(AvatarIKGoal.LeftFoot, footTargetBipedLeft.position);
            bipedIK.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
        }
        else
        {
            bipedIK.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
        }

        if (rightFoot.position.y < 0.1051996)
        {
            footTargetBipedRight.position = new Vector3(rightFoot.position.x, 0.1051996f,rightFoot.position.z);
            bipedIK.SetIKPosition(AvatarIKGoal.RightFoot, footTargetBipedRight.position);
            bipedIK.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
        }
        else
        {
            bipedIK.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
        }
    }

    public void DisableFeet()
    {
        enabled = false;
        bipedIK.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
        bipedIK.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
    }

}
