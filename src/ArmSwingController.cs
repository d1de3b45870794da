/*
 * Drives six arm muscles of a humanoid rig from stored target values, each kept in [-1, 1]. Public
 * setters take either a muscle value or an angle passed through a linear mapping, and they only
 * write those targets. Every frame, Update reads the Animator's current HumanPose, overwrites any
 * of the six muscles that differ from their targets, and writes the pose back. Start and OnEnable
 * rebind the Animator and pin the hip, and Update re-pins it after the pose write, so the hip's
 * local position stays fixed while the arms move. Getters turn the stored targets back into angles
 * with the inverse mappings.
 */
using UnityEngine;

public class ArmSwingController : MonoBehaviour
{
    [Header("Animator 设置")]
    public Animator animator;

    [Header("手臂肌肉索引")]
    private int leftArmDownUpMuscle = 39;
    private int rightArmDownUpMuscle = 48;
    private int leftArmFrontBackMuscle = 40;
    private int rightArmFrontBackMuscle = 49;
    private int leftForearmStretchMuscle = 42;
    private int rightForearmStretchMuscle = 51;

    [Header("当前肌肉值")]
    [SerializeField, Range(-1f, 1f)]
    private float leftArmMuscleValue;
    [SerializeField, Range(-1f, 1f)]
    private float rightArmMuscleValue;
    [SerializeField, Range(-1f, 1f)]
    private float leftArmFrontBackValue;
    [SerializeField, Range(-1f, 1f)]
    private float rightArmFrontBackValue;
    [SerializeField, Range(-1f, 1f)]
    private float leftForearmStretchValue;
    [SerializeField, Range(-1f, 1f)]
    private float rightForearmStretchValue;

    [Header("调试信息")]
    [SerializeField] private bool showDebugInfo = true;

    private HumanPoseHandler poseHandler;
    private HumanPose humanPose;

    public Transform hip;
    /// <summary>
    /// Local position written to hip in Start, OnEnable and at the end of every Update, overriding
    /// whatever the pose write left there.
    /// </summary>
    Vector3 hipOrigin= new Vector3(0f, 0.8787938f, 0f);

    private void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (animator == null)
        {
            Debug.LogError("需要 Animator 组件！");
            enabled = false;
            return;
        }

        // The handler is built once here; Update returns early while it is null, so nothing is
        // applied before Start has run or after Start has disabled the component.
        poseHandler = new HumanPoseHandler(animator.avatar, animator.transform);
        humanPose = new HumanPose();

        if (animator != null)
        {
            // Rebind resets the Animator's bindings, and the hip is then put back to its fixed
            // local position.
            animator.Rebind();
            if (hip != null) hip.localPosition = hipOrigin;
        }
    }

    /// <summary>
    /// OnEnable runs before Start on the first enable, so animator may still be unassigned here and
    /// the guard skips the rebind; an unassigned hip is left unpinned, as in Update.
    /// </summary>
    private void OnEnable()
    {
        if (animator != null)
        {
            animator.Rebind();
            if (hip != null) hip.localPosition = hipOrigin; 
        }
    }

    private void Update()
    {
        if (poseHandler == null) return;

        // The pose is read fresh each frame, so muscles other than the six below keep whatever the
        // Animator currently holds.
        HumanPose pose = new HumanPose();
        poseHandler.GetHumanPose(ref pose);

        bool hasChanges = false;
        // A tolerance of 0.001 skips differences that are only float noise; if none of the six
        // muscles differ, SetHumanPose is not called this frame.
        if (Mathf.Abs(pose.muscles[leftArmDownUpMuscle] - leftArmMuscleValue) > 0.001f)
        {
            pose.muscles[leftArmDownUpMuscle] = leftArmMuscleValue;
            hasChanges = true;
        }
        if (Mathf.Abs(pose.muscles[rightArmDownUpMuscle] - rightArmMuscleValue) > 0.001f)
        {
            pose.muscles[rightArmDownUpMuscle] = rightArmMuscleValue;
            hasChanges = true;
        }
        if (Mathf.Abs(pose.muscles[leftArmFrontBackMuscle] - leftArmFrontBackValue) > 0.001f)
        {
            pose.muscles[leftArmFrontBackMuscle] = leftArmFrontBackValue;
            hasChanges = true;
        }
        if (Mathf.Abs(pose.muscles[rightArmFrontBackMuscle] - rightArmFrontBackValue) > 0.001f)
        {
            pose.muscles[rightArmFrontBackMuscle] = rightArmFrontBackValue;
            hasChanges = true;
        }
        if (Mathf.Abs(pose.muscles[leftForearmStretchMuscle] - leftForearmStretchValue) > 0.001f)
        {
            pose.muscles[leftForearmStretchMuscle] = leftForearmStretchValue;
            hasChanges = true;
        }
        if (Mathf.Abs(pose.muscles[rightForearmStretchMuscle] - rightForearmStretchValue) > 0.001f)
        {
            pose.muscles[rightForearmStretchMuscle] = rightForearmStretchValue;
            hasChanges = true;
        }

        if (hasChanges)
        {
            poseHandler.SetHumanPose(ref pose);
        }

        // 固定 hip Transform
        if (hip != null)
        {
            hip.localPosition = hipOrigin; // 固定 hip Transform
        }
    }

    // 手臂上下控制方法
    public void SetLeftArmDirectMuscleValue(float muscleValue)
    {
        // Stores the target clamped to [-1, 1], and Update applies it on the next frame; every
        // muscle setter below follows this same pattern and logs only when showDebugInfo is set.
        leftArmMuscleValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ArmUpDownMuscleValueToAngle(muscleValue);
            Debug.Log($"左臂肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    public void SetRightArmDirectMuscleValue(float muscleValue)
    {
        rightArmMuscleValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ArmUpDownMuscleValueToAngle(muscleValue);
            Debug.Log($"右臂肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    // 基于角度的手臂上下控制
    public void SetLeftArmByAngle(float angle)
    {
        // The angle is converted by the up/down mapping and then goes through the clamping setter,
        // so out-of-range angles end at -1 or 1.
        float muscleValue = ArmUpDownAngleToMuscleValue(angle);
        SetLeftArmDirectMuscleValue(muscleValue);
    }

    public void SetRightArmByAngle(float angle)
    {
        float muscleValue = ArmUpDownAngleToMuscleValue(angle);
        SetRightArmDirectMuscleValue(muscleValue);
    }

    // 获取当前手臂值
    public float GetLeftArmMuscleValue()
    {
        return leftArmMuscleValue;
    }

    public float GetRightArmMuscleValue()
    {
        return rightArmMuscleValue;
    }

    public float GetLeftArmAngle()
    {
        // Converts the stored target rather than reading the live pose, so it reports the
        // requested angle even before Update has applied it.
        return ArmUpDownMuscleValueToAngle(leftArmMuscleValue);
    }

    public float GetRightArmAngle()
    {
        return ArmUpDownMuscleValueToAngle(rightArmMuscleValue);
    }

    // 手臂前后控制方法
    public void SetLeftArmFrontBackMuscleValue(float muscleValue)
    {
        leftArmFrontBackValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ArmFrontBackMuscleValueToAngle(muscleValue);
            Debug.Log($"左臂前后肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    public void SetRightArmFrontBackMuscleValue(float muscleValue)
    {
        rightArmFrontBackValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ArmFrontBackMuscleValueToAngle(muscleValue);
            Debug.Log($"右臂前后肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    // 基于角度的手臂前后控制
    public void SetLeftArmFrontBackByAngle(float angle)
    {
        // Uses the front/back mapping, whose span of -100 to 60 degrees differs from the up/down
        // span.
        float muscleValue = ArmFrontBackAngleToMuscleValue(angle);
        SetLeftArmFrontBackMuscleValue(muscleValue);
    }

    public void SetRightArmFrontBackByAngle(float angle)
    {
        float muscleValue = ArmFrontBackAngleToMuscleValue(angle);
        SetRightArmFrontBackMuscleValue(muscleValue);
    }

    // 获取当前手臂前后值
    public float GetLeftArmFrontBackMuscleValue()
    {
        return leftArmFrontBackValue;
    }

    public float GetRightArmFrontBackMuscleValue()
    {
        return rightArmFrontBackValue;
    }

    public float GetLeftArmFrontBackAngle()
    {
        return ArmFrontBackMuscleValueToAngle(leftArmFrontBackValue);
    }

    public float GetRightArmFrontBackAngle()
    {
        return ArmFrontBackMuscleValueToAngle(rightArmFrontBackValue);
    }

    // 前臂伸展/弯曲控制方法
    public void SetLeftForearmStretchMuscleValue(float muscleValue)
    {
        leftForearmStretchValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ForearmStretchMuscleValueToAngle(muscleValue);
            Debug.Log($"左前臂伸展肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    public void SetRightForearmStretchMuscleValue(float muscleValue)
    {
        rightForearmStretchValue = Mathf.Clamp(muscleValue, -1f, 1f);
        if (showDebugInfo)
        {
            float angle = ForearmStretchMuscleValueToAngle(muscleValue);
            Debug.Log($"右前臂伸展肌肉值设置: {muscleValue:F3} (角度: {angle:F1}°)");
        }
    }

    // 基于角度的前臂伸展控制
    public void SetLeftForearmStretchByAngle(float angle)
    {
        // Uses the forearm mapping, where 0 degrees corresponds to muscle value 0.
        float muscleValue = ForearmStretchAngleToMuscleValue(angle);
        SetLeftForearmStretchMuscleValue(muscleValue);
    }

    public void SetRightForearmStretchByAngle(float angle)
    {
        float muscleValue = ForearmStretchAngleToMuscleValue(angle);
        SetRightForearmStretchMuscleValue(muscleValue);
    }

    // 获取当前前臂伸展值
    public float GetLeftForearmStretchMuscleValue()
    {
        return leftForearmStretchValue;
    }

    public float GetRightForearmStretchMuscleValue()
    {
        return rightForearmStretchValue;
    }

    public float GetLeftForearmStretchAngle()
    {
        return ForearmStretchMuscleValueToAngle(leftForearmStretchValue);
    }

    public float GetRightForearmStretchAngle()
    {
        return ForearmStretchMuscleValueToAngle(rightForearmStretchValue);
    }

    #region 角度转换方法

    // 手臂上下: 从垂直下垂(-60度)到水平(0度)到垂直上举(120度)
    private float ArmUpDownAngleToMuscleValue(float angle)
    {
        // Maps -60..120 degrees linearly onto -1..1, and Mathf.Lerp clamps its t, so angles
        // outside that span saturate. Example: 30 gives (30 + 60) / 180 = 0.5 and Lerp(-1, 1, 0.5)
        // = 0, while 75 gives 0.75 and therefore 0.5.
        float normalized = (angle + 60f) / 180f;
        return Mathf.Lerp(-1f, 1f, normalized);
    }

    private float ArmUpDownMuscleValueToAngle(float muscleValue)
    {
        // This is the inverse of the mapping above: muscle 0 gives normalized 0.5 and therefore 30
        // degrees, -1 gives -60 and 1 gives 120.
        float normalized = (muscleValue + 1f) / 2f;
        return Mathf.Lerp(-60f, 120f, normalized);
    }

    // 手臂前后: 从向后(-100度)到向前(60度)
    private float ArmFrontBackAngleToMuscleValue(float angle)
    {
        // Example: 0 degrees gives 100 / 160 = 0.625 and Lerp(-1, 1, 0.625) = 0.25; -100 gives -1
        // and 60 gives 1.
        float normalized = (angle + 100f) / 160f; // (60 - (-100)) = 160
        return Mathf.Lerp(-1f, 1f, normalized);
    }

    private float ArmFrontBackMuscleValueToAngle(float muscleValue)
    {
        float normalized = (muscleValue + 1f) / 2f;
        // Muscle 0 maps to the middle of -100..60, which is -20 degrees.
        return Mathf.Lerp(-100f, 60f, normalized);
    }

    // 前臂伸展/弯曲: 从弯曲(-80度)到伸展(80度)
    private float ForearmStretchAngleToMuscleValue(float angle)
    {
        // The span is symmetric, so 0 degrees maps to muscle 0, and 40 degrees gives 120 / 160 =
        // 0.75 and therefore 0.5.
        float normalized = (angle + 80f) / 160f;
        return Mathf.Lerp(-1f, 1f, normalized);
    }

    private float ForearmStretchMuscleValueToAngle(float muscleValue)
    {
        float normalized = (muscleValue + 1f) / 2f;
        return Mathf.Lerp(-80f, 80f, normalized);
    }

    // 保持向后兼容
    private float AngleToMuscleValue(float angle)
    {
        return ArmUpDownAngleToMuscleValue(angle);
    }

    private float MuscleValueToAngle(float muscleValue)
    {
        return ArmUpDownMuscleValueToAngle(muscleValue);
    }

    #endregion

    // 重置手臂位置
    public void ResetArmsToNeutral()
    {
        // Each setter logs on its own when showDebugInfo is set, so this can print up to six lines
        // before the summary.
        SetLeftArmDirectMuscleValue(0f);
        SetRightArmDirectMuscleValue(0f);
        SetLeftArmFrontBackMuscleValue(0f);
        SetRightArmFrontBackMuscleValue(0f);
        SetLeftForearmStretchMuscleValue(0f);
        SetRightForearmStretchMuscleValue(0f);
        Debug.Log("所有手臂参数已重置到中性位置");
    }

    // 设置到最小/最大位置
    public void SetArmsToMinimum()
    {
        // Only the up/down pair moves, and the front/back and forearm targets keep their current
        // values; through the up/down mapping, -1 corresponds to -60 degrees and 1 to 120.
        SetLeftArmDirectMuscleValue(-1f);
        SetRightArmDirectMuscleValue(-1f);
        Debug.Log("手臂已设置到最小位置 (-60°)");
    }

    public void SetArmsToMaximum()
    {
        SetLeftArmDirectMuscleValue(1f);
        SetRightArmDirectMuscleValue(1f);
        Debug.Log("手臂已设置到最大位置 (120°)");
    }

    // 调试方法
    public void LogCurrentState()
    {
        Debug.Log($"=== 手臂控制器当前状态 ===");
        // Each angle is computed from the stored target by its inverse mapping, not read from the
        // live pose.
        Debug.Log($"左臂上下: 肌肉值 = {leftArmMuscleValue:F3}, 角度 = {GetLeftArmAngle():F1}°");
        Debug.Log($"右臂上下: 肌肉值 = {rightArmMuscleValue:F3}, 角度 = {GetRightArmAngle():F1}°");
        Debug.Log($"左臂前后: 肌肉值 = {leftArmFrontBackValue:F3}, 角度 = {GetLeftArmFrontBackAngle():F1}°");
        Debug.Log($"右臂前后: 肌肉值 = {rightArmFrontBackValue:F3}, 角度 = {GetRightArmFrontBackAngle():F1}°");
        Debug.Log($"左前臂伸展: 肌肉值 = {leftForearmStretchValue:F3}, 角度 = {GetLeftForearmStretchAngle():F1}°");
        Debug.Log($"右前臂伸展: 肌肉值 = {rightForearmStretchValue:F3}, 角度 = {GetRightForearmStretchAngle():F1}°");
    }

    private void OnValidate()
    {
        // Runs when values change in the Inspector and holds all six targets to [-1, 1], the same
        // range the setters enforce.
        leftArmMuscleValue = Mathf.Clamp(leftArmMuscleValue, -1f, 1f);
        rightArmMuscleValue = Mathf.Clamp(rightArmMuscleValue, -1f, 1f);
        leftArmFrontBackValue = Mathf.Clamp(leftArmFrontBackValue, -1f, 1f);
        rightArmFrontBackValue = Mathf.Clamp(rightArmFrontBackValue, -1f, 1f);
        leftForearmStretchValue = Mathf.Clamp(leftForearmStretchValue, -1f, 1f);
        rightForearmStretchValue = Mathf.Clamp(rightForearmStretchValue, -1f, 1f);
    }
}
