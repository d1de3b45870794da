using UnityEngine;

/// <summary>
/// Takes the centre of mass as the mean position of the bones the Animator maps, and reports the
/// pose stable while its ground projection (x, z) lies inside the box spanned by the two feet,
/// widened by margin on each side.
/// </summary>
public class HumanoidCenterOfMass : MonoBehaviour
{
    public bool isStable;
    [SerializeField] private float margin = 0.1f;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        Transform leftFoot = animator.GetBoneTransform(HumanBodyBones.LeftFoot);
        Transform rightFoot = animator.GetBoneTransform(HumanBodyBones.RightFoot);
        if (leftFoot == null || rightFoot == null)
        {
            isStable = false;
            return;
        }

        Vector3 sum = Vector3.zero;
        int count = 0;
        for (int i = 0; i < (int)HumanBodyBones.LastBone; i++)
        {
            Transform bone = animator.GetBoneTransform((HumanBodyBones)i);
            if (bone != null)
            {
                sum += bone.position;
                count++;
            }
        }
        Vector3 centre = sum / count;

        Vector3 left = leftFoot.position;
        Vector3 right = rightFoot.position;
        isStable = centre.x >= Mathf.Min(left.x, right.x) - margin && centre.x <= Mathf.Max(left.x, right.x) + margin
                && centre.z >= Mathf.Min(left.z, right.z) - margin && centre.z <= Mathf.Max(left.z, right.z) + margin;
    }
}
