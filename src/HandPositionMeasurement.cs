/*
 * Smooths one landmark's 3D position over successive samples and holds back sudden jumps. The
 * first sample after creation or Reset becomes the output as is. A later sample counts as an
 * outlier when its largest per-axis change from the filtered value exceeds jumpThreshold; other
 * samples are blended in with a weight scaled by distance and by a confidence level. Outliers
 * lower that confidence, and the first five in a row are replaced by extrapolation along a
 * smoothed velocity, while from the sixth on the output creeps slowly toward them.
 */
using UnityEngine;

[System.Serializable]
public class HandPositionMeasurement
{
    [Header("Filter Settings")]
    [Range(0.01f, 1f)] public float smoothingFactor = 0.3f;
    [Range(0.001f, 0.5f)] public float jumpThreshold = 0.1f;
    [Range(0.1f, 5f)] public float velocityLimit = 2f;
    [Range(0.01f, 1f)] public float confidenceDecay = 0.9f;

    // 内部状态
    private Vector3 _filteredValue;
    private Vector3 _previousRaw;
    private Vector3 _velocity;
    private float _confidence = 1f;
    private bool _initialized;
    private int _outlierCount = 0;

    // 添加手部标识符
    private int landmarkIndex = -1; // 0-20
    private int handPart = -1; // 1=LeftHand, 2=RightHand

    public Vector3 x
    {
        get { return _filteredValue; }
    }

    public void SetLandmarkInfo(int handPartValue, int index)
    {
        handPart = handPartValue;
        landmarkIndex = index;
    }

    public void SetObservedValue(Vector3 newValue)
    {
        if (!_initialized)
        {
            Initialize(newValue);
            return;
        }

        float deltaTime = Time.deltaTime;
        // Time.deltaTime is 0 while the time scale is 0, and this fallback keeps the velocity
        // division in ProcessNormalValue finite.
        if (deltaTime <= 0)
            deltaTime = 0.016f;

        // 计算跳跃检测指标
        Vector3 delta = newValue - _filteredValue;
        // This is the largest absolute axis change, not the Euclidean length: a delta of (0.06,
        // 0.08, 0) gives 0.08, under the default 0.1 threshold, although its length is 0.1.
        float jumpDistance = Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y), Mathf.Abs(delta.z));

        // 检测异常值（跳跃）
        if (IsOutlier(newValue, jumpDistance, deltaTime))
        {
            HandleOutlier(newValue, deltaTime, jumpDistance);
        }
        else
        {
            ProcessNormalValue(newValue, deltaTime);
        }

        // Stored on both paths, so the first velocity after an outlier is measured from the
        // outlier's raw position.
        _previousRaw = newValue;
    }

    private void Initialize(Vector3 initialValue)
    {
        _filteredValue = initialValue;
        _previousRaw = initialValue;
        _velocity = Vector3.zero;
        _confidence = 1f;
        _outlierCount = 0;
        _initialized = true;
    }

    private bool IsOutlier(Vector3 newValue, float jumpDistance, float deltaTime)
    {
        // 基础跳跃检测
        if (jumpDistance > jumpThreshold)
        {
            return true;
        }

        // 更简单、更可靠的判断，只依赖位置跳变
        return false;
    }

    private void HandleOutlier(Vector3 outlierValue, float deltaTime, float jumpDistance)
    {
        // Counts consecutive outliers, and ProcessNormalValue clears it; with confidenceDecay 0.9,
        // confidence goes 1, 0.9, 0.81 and never drops below 0.1.
        _outlierCount++;
        string handName = handPart == 1 ? "LeftHand" : (handPart == 2 ? "RightHand" : "Unknown");
        string landmarkName = GetLandmarkName(landmarkIndex);
        Debug.Log($"[Jump Detected] {handName} Index: {landmarkIndex} ({landmarkName}) - Distance: {jumpDistance:F4} > Threshold: {jumpThreshold:F4}");
        Debug.Log($"  Filtered: {_filteredValue.ToString()} → New: {outlierValue.ToString()}");

        // 降低置信度
        _confidence = Mathf.Max(0.1f, _confidence * confidenceDecay);

        // 如果连续多次异常，逐渐接受新值（可能是真实的快速移动）
        if (_outlierCount > 5) // 增加容忍度，避免过早更新
        {
            // 更保守的更新方式
            float adaptiveSmoothing = Mathf.Min(0.1f, smoothingFactor * 0.3f); // 更低的更新速度
            // Example with the defaults: min(0.1, 0.3 × 0.3 = 0.09) = 0.09, so each such outlier
            // closes 9% of the gap.
            _filteredValue = Vector3.Lerp(_filteredValue, outlierValue, adaptiveSmoothing);

            // 重置异常计数
            if (_outlierCount > 10)
            {
                // After the eleventh consecutive outlier the count restarts, so the next five
                // outliers fall back to extrapolation before the creeping resumes.
                _outlierCount = 0;
                _confidence = 0.5f; // 恢复一部分置信度
            }
        }
        else
        {
            // 使用预测值代替异常值 - 更强的预测权重
            _filteredValue += _velocity * deltaTime * _confidence;
        }

        // 速度也降低
        _velocity *= 0.8f;
    }

    /// <summary>
    /// Clears the outlier run and raises confidence by twice (1 - confidenceDecay), which is 0.2
    /// with the default, capped at 1; the position is then blended and the velocity eased 30%
    /// toward the raw per-second change.
    /// </summary>
    private void ProcessNormalValue(Vector3 normalValue, float deltaTime)
    {
        // 重置异常检测
        _outlierCount = 0;

        // 恢复置信度（更快恢复）
        _confidence = Mathf.Min(1f, _confidence + (1f - confidenceDecay) * 2f);

        // 自适应平滑：距离越远，平滑越弱（跟随更快）
        float adaptiveSmoothing = GetAdaptiveSmoothingFactor(normalValue);

        // 应用平滑
        _filteredValue = Vector3.Lerp(_filteredValue, normalValue, adaptiveSmoothing);

        // 计算速度
        Vector3 rawVelocity = (normalValue - _previousRaw) / deltaTime;

        _velocity = Vector3.Lerp(_velocity, rawVelocity, 0.3f); // 速度平滑
    }

    private float GetAdaptiveSmoothingFactor(Vector3 newValue)
    {
        // 根据变化幅度调整平滑度
        float distance = Vector3.Distance(newValue, _filteredValue);

        // 距离越大，平滑越弱（响应更快）
        float adaptiveness = Mathf.Clamp01(distance / (jumpThreshold * 0.5f));

        // Example: smoothing 0.3, threshold 0.1 and distance 0.025 give adaptiveness 0.5 and a
        // weight of Lerp(0.15, 0.45, 0.5) = 0.3 at full confidence; any distance of 0.05 or more
        // uses 0.45.
        return Mathf.Clamp01(Mathf.Lerp(smoothingFactor * 0.5f,
                                       smoothingFactor * 1.5f,
                                       adaptiveness) * _confidence);
    }

    private string GetLandmarkName(int index)
    {
        switch (index)
        {
            case 0: return "Wrist";
            case 1: return "Thumb_CMC";
            case 2: return "Thumb_MCP";
            case 3: return "Thumb_IP";
            case 4: return "Thumb_Tip";
            case 5: return "Index_MCP";
            case 6: return "Index_PIP";
            case 7: return "Index_DIP";
            case 8: return "Index_Tip";
            case 9: return "Middle_MCP";
            case 10: return "Middle_PIP";
            case 11: return "Middle_DIP";
            case 12: return "Middle_Tip";
            case 13: return "Ring_MCP";
            case 14: return "Ring_PIP";
            case 15: return "Ring_DIP";
            case 16: return "Ring_Tip";
            case 17: return "Pinky_MCP";
            case 18: return "Pinky_PIP";
            case 19: return "Pinky_DIP";
            case 20: return "Pinky_Tip";
            default: return "Unknown";
        }
    }

    // 重置方法（用于手部消失后重新出现）
    public void Reset()
    {
        // _filteredValue and _previousRaw are kept here, but the next SetObservedValue
        // reinitializes and overwrites them.
        _initialized = false;
        _confidence = 1f;
        _outlierCount = 0;
        _velocity = Vector3.zero;
    }

    // 强制设置值（不考虑滤波）
    public void ForceSetValue(Vector3 value)
    {
        // Unlike Reset, this marks the filter initialized, so the next sample is filtered against
        // this value.
        _filteredValue = value;
        _previousRaw = value;
        _velocity = Vector3.zero;
        _confidence = 1f;
        _outlierCount = 0;
        _initialized = true;
    }
}
