/*
 * Lets UI sliders drive a humanoid arm rig through an ArmSwingController. Three dual-handle range
 * sliders set the allowed angle span for arm up/down, arm front/back and forearm stretch, and
 * three plain sliders pick an angle inside that span. A range change is stored in the min/max
 * fields and rescales the matching plain slider so its thumb keeps its relative position. A
 * plain-slider change is converted to a muscle value in -1..1 and sent to the left arm, or to both
 * arms when syncBothArms is set. The "Quiet" setters detach these listeners, apply a range and
 * value together, then push a single update to the arm.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnifiedArmController : MonoBehaviour
{
    [Header("UI Components - Arm Up/Down")]
    public CustomUI.FixedDualHandleSlider armUpDownRangeSlider;
    public Slider armUpDownSlider;
    
    [Header("UI Components - Arm Front/Back")]
    public CustomUI.FixedDualHandleSlider armFrontBackRangeSlider;
    public Slider armFrontBackSlider;
    
    [Header("UI Components - Forearm Stretch")]
    public CustomUI.FixedDualHandleSlider forearmStretchRangeSlider;
    public Slider forearmStretchSlider;
    
    [Header("Arm Controller")]
    public ArmSwingController armController;
    
    [Header("Settings")]
    public bool debugMode = true;
    /// <summary>
    /// When false, the slider handlers call only the left-arm setters of the controller.
    /// </summary>
    public bool syncBothArms = true;

    // 各パラメータの範囲を別々に設定
    private float armUpDownMinRange = -60f;     // アームを上下方向の最小角度
    /// <summary>
    /// Each min/max pair starts equal to the span its range slider gets in InitializeRangeSliders
    /// and is overwritten by the range callbacks and the Quiet setters; the plain sliders' limits
    /// and the public value clamps read these fields.
    /// </summary>
    private float armUpDownMaxRange = 120f;     // アームを上下方向の最大角度

    private float armFrontBackMinRange = -100f; // アームを前後方向の最小角度
    private float armFrontBackMaxRange = 60f;   // アームを前後方向の最大角度

    /// <summary>
    /// The stretch span is symmetric around 0, so the stretch slider starts at 0, its middle,
    /// rather than at its minimum like the other two.
    /// </summary>
    private float forearmStretchMinRange = -80f; // 腕の長さの最小値
    private float forearmStretchMaxRange = 80f;  // 腕の長さの最大値


    void Start()
    {
        // The controller lookup runs first so the slider handlers wired afterwards have an arm to
        // drive.
        FindMissingComponents();
        InitializeRangeSliders();
        InitializeControlSliders();

        if (debugMode)
            Debug.Log("[UnifiedArmController] Enhanced initialization complete");
    }
    
    void FindMissingComponents()
    {
        if (armController == null)
        {
            // Takes one active ArmSwingController from the scene; with none present the field
            // stays null and the handlers only log.
            armController = FindObjectOfType<ArmSwingController>();
        }
    }
    
    void InitializeRangeSliders()
    {
        if (armUpDownRangeSlider != null)
        {
            // SetRange fixes the track limits and SetValues places both handles on those limits,
            // so the whole span starts selected; these numbers repeat the field defaults and must
            // be kept in step with them.
            armUpDownRangeSlider.SetRange(-60f, 120f);
            armUpDownRangeSlider.SetValues(-60f, 120f);
            // The handler is attached only after the initial values are applied, so this setup
            // cannot call back into OnArmUpDownRangeChanged.
            armUpDownRangeSlider.OnValueChanged += OnArmUpDownRangeChanged;
        }
        
        if (armFrontBackRangeSlider != null)
        {
            armFrontBackRangeSlider.SetRange(-100f, 60f);
            armFrontBackRangeSlider.SetValues(-100f, 60f);
            armFrontBackRangeSlider.OnValueChanged += OnArmFrontBackRangeChanged;
        }
        
        if (forearmStretchRangeSlider != null)
        {
            forearmStretchRangeSlider.SetRange(-80f, 80f);
            forearmStretchRangeSlider.SetValues(-80f, 80f);
            forearmStretchRangeSlider.OnValueChanged += OnForearmStretchRangeChanged;
        }
    }
    
    void InitializeControlSliders()
    {
        if (armUpDownSlider != null)
        {
            armUpDownSlider.minValue = armUpDownMinRange;
            armUpDownSlider.maxValue = armUpDownMaxRange;
            // The value is set before the listener is added, so this starting position is not sent
            // to the arm during Start.
            armUpDownSlider.value = armUpDownSlider.minValue;
            armUpDownSlider.onValueChanged.AddListener(OnArmUpDownSliderChanged);
        }
        
        if (armFrontBackSlider != null)
        {
            armFrontBackSlider.minValue = armFrontBackMinRange;
            armFrontBackSlider.maxValue = armFrontBackMaxRange;
            armFrontBackSlider.value = armFrontBackSlider.minValue;
            armFrontBackSlider.onValueChanged.AddListener(OnArmFrontBackSliderChanged);
        }

        if (forearmStretchSlider != null)
        {
            forearmStretchSlider.minValue = forearmStretchMinRange;
            forearmStretchSlider.maxValue = forearmStretchMaxRange;
            forearmStretchSlider.value = 0f;                                                   // UI 表示を腕の長さ 0%
            forearmStretchSlider.onValueChanged.AddListener(OnForearmStretchSliderChanged);
        }
    }
    
    // range change callbacks
    void OnArmUpDownRangeChanged(float min, float max)
    {
        // The fields are written before the rescale because UpdateArmUpDownSliderRange reads them
        // as the new limits.
        armUpDownMinRange = min;
        armUpDownMaxRange = max;
        UpdateArmUpDownSliderRange();
        
        if (debugMode)
            Debug.Log($"Arm Up/Down range updated: {min:F0}° ~ {max:F0}°");
    }
    
    void OnArmFrontBackRangeChanged(float min, float max)
    {
        armFrontBackMinRange = min;
        armFrontBackMaxRange = max;
        UpdateArmFrontBackSliderRange();
        
        if (debugMode)
            Debug.Log($"Arm Front/Back range updated: {min:F0}° ~ {max:F0}°");
    }
    
    void OnForearmStretchRangeChanged(float min, float max)
    {
        forearmStretchMinRange = min;
        forearmStretchMaxRange = max;
        UpdateForearmStretchSliderRange();
        
        if (debugMode)
            Debug.Log($"Forearm Stretch range updated: {min:F0}° ~ {max:F0}°");
    }
    
    /// <summary>
    /// Keeps the thumb at the same fraction of the track when the limits change. Example: value 30
    /// on -60..120 is fraction 0.5, and a new range 0..100 puts it at 50. Assigning value fires
    /// onValueChanged when the number changes, so the arm follows the moved thumb.
    /// </summary>
    void UpdateArmUpDownSliderRange()
    {
        if (armUpDownSlider != null)
        {
            float currentValue = armUpDownSlider.value;
            // If the old limits are equal the fraction stays 0, so the thumb lands on the new
            // minimum.
            float normalizedValue = 0f;
            
            if (armUpDownSlider.maxValue != armUpDownSlider.minValue)
            {
                normalizedValue = (currentValue - armUpDownSlider.minValue) / 
                                (armUpDownSlider.maxValue - armUpDownSlider.minValue);
            }
            
            // The fraction has to be taken before these assignments, since a Unity Slider clamps
            // its value to the new limits as they are set.
            armUpDownSlider.minValue = armUpDownMinRange;
            armUpDownSlider.maxValue = armUpDownMaxRange;
            
            float newValue = Mathf.Lerp(armUpDownMinRange, armUpDownMaxRange, normalizedValue);
            armUpDownSlider.value = newValue;
        }
    }
    
    /// <summary>
    /// Same rescale as the up/down version for the front/back pair: -20 on -100..60 is fraction 0.5
    /// and becomes 0 on a new -50..50 range.
    /// </summary>
    void UpdateArmFrontBackSliderRange()
    {
        if (armFrontBackSlider != null)
        {
            float currentValue = armFrontBackSlider.value;
            float normalizedValue = 0f;
            
            if (armFrontBackSlider.maxValue != armFrontBackSlider.minValue)
            {
                normalizedValue = (currentValue - armFrontBackSlider.minValue) / 
                                (armFrontBackSlider.maxValue - armFrontBackSlider.minValue);
            }
            
            armFrontBackSlider.minValue = armFrontBackMinRange;
            armFrontBackSlider.maxValue = armFrontBackMaxRange;
            
            float newValue = Mathf.Lerp(armFrontBackMinRange, armFrontBackMaxRange, normalizedValue);
            armFrontBackSlider.value = newValue;
        }
    }
    
    /// <summary>
    /// Same rescale for stretch: 0 on -80..80 is fraction 0.5 and becomes 10 on a new -20..40
    /// range.
    /// </summary>
    void UpdateForearmStretchSliderRange()
    {
        if (forearmStretchSlider != null)
        {
            float currentValue = forearmStretchSlider.value;
            float normalizedValue = 0f;
            
            if (forearmStretchSlider.maxValue != forearmStretchSlider.minValue)
            {
                normalizedValue = (currentValue - forearmStretchSlider.minValue) / 
                                (forearmStretchSlider.maxValue - forearmStretchSlider.minValue);
            }
            
            forearmStretchSlider.minValue = forearmStretchMinRange;
            forearmStretchSlider.maxValue = forearmStretchMaxRange;
            
            float newValue = Mathf.Lerp(forearmStretchMinRange, forearmStretchMaxRange, normalizedValue);
            forearmStretchSlider.value = newValue;
        }
    }
    
    /// <summary>
    /// Runs from the slider's onValueChanged and is also called directly by the Quiet setters and
    /// RefreshAllArmControls. The angle is converted with the fixed -60..120 mapping, not the
    /// current range fields, so narrowing the range limits which muscle values are reachable
    /// instead of spreading them over -1..1.
    /// </summary>
    void OnArmUpDownSliderChanged(float value)
    {
        if (armController != null)
        {
            float muscleValue = ArmUpDownAngleToMuscleValue(value);
            
            if (syncBothArms)
            {
                armController.SetLeftArmDirectMuscleValue(muscleValue);
                armController.SetRightArmDirectMuscleValue(muscleValue);
            }
            else
            {
                armController.SetLeftArmDirectMuscleValue(muscleValue);
            }
        }
        
        if (debugMode)
        {
            string syncStatus = syncBothArms ? "Both arms" : "Left arm";
            // The muscle value is computed a second time only for the log text.
            Debug.Log($"{syncStatus} up/down angle set: {value:F1}° (muscle value: {ArmUpDownAngleToMuscleValue(value):F3})");
        }
    }
    
    /// <summary>
    /// Same flow as the up/down handler, using the front/back mapping and setters.
    /// </summary>
    void OnArmFrontBackSliderChanged(float value)
    {
        if (armController != null)
        {
            float muscleValue = ArmFrontBackAngleToMuscleValue(value);
            
            if (syncBothArms)
            {
                armController.SetLeftArmFrontBackMuscleValue(muscleValue);
                armController.SetRightArmFrontBackMuscleValue(muscleValue);
            }
            else
            {
                armController.SetLeftArmFrontBackMuscleValue(muscleValue);
            }
        }
        
        if (debugMode)
        {
            string syncStatus = syncBothArms ? "Both arms" : "Left arm";
            Debug.Log($"{syncStatus} front/back angle set: {value:F1}° (muscle value: {ArmFrontBackAngleToMuscleValue(value):F3})");
        }
    }
    
    /// <summary>
    /// Same flow for forearm stretch; the log text names forearms instead of arms.
    /// </summary>
    void OnForearmStretchSliderChanged(float value)
    {
        if (armController != null)
        {
            float muscleValue = ForearmStretchAngleToMuscleValue(value);
            
            if (syncBothArms)
            {
                armController.SetLeftForearmStretchMuscleValue(muscleValue);
                armController.SetRightForearmStretchMuscleValue(muscleValue);
            }
            else
            {
                armController.SetLeftForearmStretchMuscleValue(muscleValue);
            }
        }
        
        if (debugMode)
        {
            string syncStatus = syncBothArms ? "Both forearms" : "Left forearm";
            Debug.Log($"{syncStatus} stretch angle set: {value:F1}° (muscle value: {ForearmStretchAngleToMuscleValue(value):F3})");
        }
    }
    
    /// <summary>
    /// Maps -60..120 linearly onto -1..1: -60 gives -1, 30 gives 0, 120 gives 1. Mathf.Lerp clamps
    /// its t to 0..1, so angles outside that span saturate at ±1.
    /// </summary>
    float ArmUpDownAngleToMuscleValue(float angle)
    {
        float normalized = (angle + 60f) / 180f;
        return Mathf.Lerp(-1f, 1f, normalized);
    }
    
    /// <summary>
    /// Inverse of the up/down mapping: muscle 0 gives 30°, 1 gives 120°; inputs outside -1..1 are
    /// clamped the same way.
    /// </summary>
    float ArmUpDownMuscleValueToAngle(float muscleValue)
    {
        float normalized = (muscleValue + 1f) / 2f;
        return Mathf.Lerp(-60f, 120f, normalized);
    }
    
    /// <summary>
    /// Here 0° gives (0 + 100) / 160 = 0.625, i.e. muscle 0.25; the zero muscle value sits at -20°.
    /// </summary>
    float ArmFrontBackAngleToMuscleValue(float angle)
    {
        float normalized = (angle + 100f) / 160f; // -100° ～ +60°
        return Mathf.Lerp(-1f, 1f, normalized);
    }
    
    /// <summary>
    /// Inverse of the front/back mapping: -1 gives -100°, 1 gives 60°.
    /// </summary>
    float ArmFrontBackMuscleValueToAngle(float muscleValue)
    {
        float normalized = (muscleValue + 1f) / 2f;
        return Mathf.Lerp(-100f, 60f, normalized);
    }
    
    /// <summary>
    /// Symmetric mapping: 0 gives 0, 40 gives 0.5, 80 gives 1.
    /// </summary>
    float ForearmStretchAngleToMuscleValue(float angle)
    {
        float normalized = (angle + 80f) / 160f;
        return Mathf.Lerp(-1f, 1f, normalized);
    }
    
    /// <summary>
    /// Inverse of the stretch mapping: 0.5 gives 40.
    /// </summary>
    float ForearmStretchMuscleValueToAngle(float muscleValue)
    {
        float normalized = (muscleValue + 1f) / 2f;
        return Mathf.Lerp(-80f, 80f, normalized);
    }
    
    // backward compatibility wrapper
    float AngleToMuscleValue(float angle)
    {
        // Both wrappers use the up/down mapping only.
        return ArmUpDownAngleToMuscleValue(angle);
    }
    
    float MuscleValueToAngle(float muscleValue)
    {
        return ArmUpDownMuscleValueToAngle(muscleValue);
    }
    
    // ==================== 公開メソッド（外部から呼び出し可能） ====================
    
    public void SetArmUpDownRange(float min, float max)
    {
        // Goes through the range slider rather than the fields, so the stored range and the plain
        // slider change only if that slider reports the new values through OnValueChanged; with no
        // range slider assigned the call does nothing.
        if (armUpDownRangeSlider != null)
        {
            armUpDownRangeSlider.SetValues(min, max);
        }
    }
    
    public void SetArmFrontBackRange(float min, float max)
    {
        if (armFrontBackRangeSlider != null)
        {
            armFrontBackRangeSlider.SetValues(min, max);
        }
    }
    
    public void SetForearmStretchRange(float min, float max)
    {
        if (forearmStretchRangeSlider != null)
        {
            forearmStretchRangeSlider.SetValues(min, max);
        }
    }
    
    public void SetArmUpDownValue(float angle)
    {
        if (armUpDownSlider != null)
        {
            // The assignment fires onValueChanged when the value differs, which converts it and
            // sends it to the arm; an angle equal to the current value sends nothing.
            armUpDownSlider.value = Mathf.Clamp(angle, armUpDownMinRange, armUpDownMaxRange);
        }
    }

    public void SetArmFrontBackValue(float angle)
    {
        if (armFrontBackSlider != null)
        {
            armFrontBackSlider.value = Mathf.Clamp(angle, armFrontBackMinRange, armFrontBackMaxRange);
        }
    }

    public void SetForearmStretchValue(float angle)
    {
        if (forearmStretchSlider != null)
        {
            forearmStretchSlider.value = Mathf.Clamp(angle, forearmStretchMinRange, forearmStretchMaxRange);
        }
    }
    
    public void SetSyncMode(bool sync)
    {
        // Only later handler calls see the new mode; nothing is resent here.
        syncBothArms = sync;
        
        if (debugMode)
            Debug.Log($"Sync mode set to: {sync}");
    }
    
    public void ResetAll()
    {
        // デフォルト値にリセット
        SetArmUpDownRange(-60f, 120f);
        SetArmFrontBackRange(-100f, 60f);
        SetForearmStretchRange(-80f, 80f);
        
        // Values are restored after the ranges so their clamps use the reset spans once the range
        // sliders have reported them; the defaults match Start: both arm angles at their minimum,
        // stretch at 0.
        SetArmUpDownValue(-60f);
        SetArmFrontBackValue(-100f);
        SetForearmStretchValue(0f);
        
        Debug.Log("All settings reset");
    }
    
    // 現在の状態を表示
    public void LogCurrentState()
    {
        // Writes to the Unity console whether or not debugMode is set.
        Debug.Log("=== Current Enhanced State ===");
        Debug.Log($"Arm Up/Down range: {armUpDownMinRange:F1}° ~ {armUpDownMaxRange:F1}°");
        Debug.Log($"Arm Front/Back range: {armFrontBackMinRange:F1}° ~ {armFrontBackMaxRange:F1}°");
        Debug.Log($"Forearm Stretch range: {forearmStretchMinRange:F1}° ~ {forearmStretchMaxRange:F1}°");
        Debug.Log($"Sync mode: {syncBothArms}");
        
        if (armUpDownSlider != null)
            Debug.Log($"Current arm up/down value: {armUpDownSlider.value:F1}°");
        if (armFrontBackSlider != null)
            Debug.Log($"Current arm front/back value: {armFrontBackSlider.value:F1}°");
        if (forearmStretchSlider != null)
            Debug.Log($"Current forearm stretch value: {forearmStretchSlider.value:F1}°");
    }
    
    // ==================== 後方互換性のためのメソッド ====================
    
    /// <summary>
    /// 現在の範囲を取得（後方互換性）
    /// </summary>
    public (float min, float max) GetCurrentRange()
    {
        // Returns the up/down pair, the same as GetArmUpDownRange.
        return (armUpDownMinRange, armUpDownMaxRange);
    }
    
    /// <summary>
    /// Up/Down範囲を取得
    /// </summary>
    public (float min, float max) GetArmUpDownRange()
    {
        return (armUpDownMinRange, armUpDownMaxRange);
    }
    
    /// <summary>
    /// Front/Back範囲を取得
    /// </summary>
    public (float min, float max) GetArmFrontBackRange()
    {
        return (armFrontBackMinRange, armFrontBackMaxRange);
    }
    
    /// <summary>
    /// Stretch範囲を取得
    /// </summary>
    public (float min, float max) GetForearmStretchRange()
    {
        return (forearmStretchMinRange, forearmStretchMaxRange);
    }
    
    /// <summary>
    /// 現在のUp/Down値を取得
    /// </summary>
    public float GetCurrentArmUpDownValue()
    {
        // Returns 0 when no slider is assigned.
        return armUpDownSlider != null ? armUpDownSlider.value : 0f;
    }
    
    /// <summary>
    /// 現在のFront/Back値を取得  
    /// </summary>
    public float GetCurrentArmFrontBackValue()
    {
        return armFrontBackSlider != null ? armFrontBackSlider.value : 0f;
    }
    
    /// <summary>
    /// 現在のStretch値を取得
    /// </summary>
    public float GetCurrentForearmStretchValue()
    {
        return forearmStretchSlider != null ? forearmStretchSlider.value : 0f;
    }
    
    /// <summary>
    /// 現在の値を取得（後方互換性・Up/Down値）
    /// </summary>
    public float GetCurrentArmValue()
    {
        return GetCurrentArmUpDownValue();
    }
    
    /// <summary>
    /// 現在のMuscle値を取得
    /// </summary>
    public float GetCurrentMuscleValue()
    {
        // Uses the fixed up/down mapping, so a slider at 30 returns 0; an unassigned slider also
        // yields 0.
        return armUpDownSlider != null ? ArmUpDownAngleToMuscleValue(armUpDownSlider.value) : 0f;
    }
    
    /// <summary>
    /// Up/Down値を静かに設定（後方互換性）
    /// </summary>
    public void SetValuesQuiet(float min, float max, float currentValue)
    {
        SetArmUpDownValuesQuiet(min, max, currentValue);
    }
    
    /// <summary>
    /// Up/Down値を静かに設定
    /// </summary>
    public void SetArmUpDownValuesQuiet(float min, float max, float currentValue)
    {
        // イベントを一時的に解除
        if (armUpDownRangeSlider != null)
            armUpDownRangeSlider.OnValueChanged -= OnArmUpDownRangeChanged;
        // Both handlers are detached so the writes below neither rescale the plain slider through
        // OnArmUpDownRangeChanged nor send intermediate values to the arm.
        if (armUpDownSlider != null)
            armUpDownSlider.onValueChanged.RemoveListener(OnArmUpDownSliderChanged);
        
        // 値を設定
        armUpDownMinRange = min;
        armUpDownMaxRange = max;
        
        // The range fields are written directly above because the range callback is detached and
        // would not update them.
        if (armUpDownRangeSlider != null)
            armUpDownRangeSlider.SetValues(min, max);
        
        if (armUpDownSlider != null)
        {
            armUpDownSlider.minValue = min;
            armUpDownSlider.maxValue = max;
            // The value is clamped to the new limits, not rescaled: min 0, max 90, current 120
            // gives 90.
            armUpDownSlider.value = Mathf.Clamp(currentValue, min, max);
        }
        
        // イベントを再登録
        if (armUpDownRangeSlider != null)
            armUpDownRangeSlider.OnValueChanged += OnArmUpDownRangeChanged;
        // After reattaching, one manual handler call sends the final value, so the arm gets
        // exactly one update even if the slider value did not change; 90 becomes muscle (90 + 60)
        // / 180 = 0.833, lerped to 0.667. With no plain slider, currentValue is sent unclamped.
        if (armUpDownSlider != null)
            armUpDownSlider.onValueChanged.AddListener(OnArmUpDownSliderChanged);
        
        // 腕の更新を手動で実行
        OnArmUpDownSliderChanged(armUpDownSlider != null ? armUpDownSlider.value : currentValue);
    }
    
    /// <summary>
    /// Front/Back値を静かに設定
    /// </summary>
    public void SetArmFrontBackValuesQuiet(float min, float max, float currentValue)
    {
        // イベントを一時的に解除
        if (armFrontBackRangeSlider != null)
            armFrontBackRangeSlider.OnValueChanged -= OnArmFrontBackRangeChanged;
        // Same detach, write, reattach and single push as SetArmUpDownValuesQuiet, for the
        // front/back pair.
        if (armFrontBackSlider != null)
            armFrontBackSlider.onValueChanged.RemoveListener(OnArmFrontBackSliderChanged);
        
        // 値を設定
        armFrontBackMinRange = min;
        armFrontBackMaxRange = max;
        
        if (armFrontBackRangeSlider != null)
            armFrontBackRangeSlider.SetValues(min, max);
        
        if (armFrontBackSlider != null)
        {
            armFrontBackSlider.minValue = min;
            armFrontBackSlider.maxValue = max;
            armFrontBackSlider.value = Mathf.Clamp(currentValue, min, max);
        }
        
        // イベントを再登録
        if (armFrontBackRangeSlider != null)
            armFrontBackRangeSlider.OnValueChanged += OnArmFrontBackRangeChanged;
        if (armFrontBackSlider != null)
            armFrontBackSlider.onValueChanged.AddListener(OnArmFrontBackSliderChanged);
        
        // 腕の更新を手動で実行
        OnArmFrontBackSliderChanged(armFrontBackSlider != null ? armFrontBackSlider.value : currentValue);
    }
    
    /// <summary>
    /// Stretch値を静かに設定
    /// </summary>
    public void SetForearmStretchValuesQuiet(float min, float max, float currentValue)
    {
        // イベントを一時的に解除
        if (forearmStretchRangeSlider != null)
            forearmStretchRangeSlider.OnValueChanged -= OnForearmStretchRangeChanged;
        // Same detach, write, reattach and single push for the stretch pair.
        if (forearmStretchSlider != null)
            forearmStretchSlider.onValueChanged.RemoveListener(OnForearmStretchSliderChanged);
        
        // 値を設定
        forearmStretchMinRange = min;
        forearmStretchMaxRange = max;
        
        if (forearmStretchRangeSlider != null)
            forearmStretchRangeSlider.SetValues(min, max);
        
        if (forearmStretchSlider != null)
        {
            forearmStretchSlider.minValue = min;
            forearmStretchSlider.maxValue = max;
            forearmStretchSlider.value = Mathf.Clamp(currentValue, min, max);
        }
        
        // イベントを再登録
        if (forearmStretchRangeSlider != null)
            forearmStretchRangeSlider.OnValueChanged += OnForearmStretchRangeChanged;
        if (forearmStretchSlider != null)
            forearmStretchSlider.onValueChanged.AddListener(OnForearmStretchSliderChanged);
        
        // 腕の更新を手動で実行
        OnForearmStretchSliderChanged(forearmStretchSlider != null ? forearmStretchSlider.value : currentValue);
    }

    /// <summary>
    /// 腕の状態を更新する（後方互換性のためのメソッド名変更）
    /// </summary>
    public void RefreshArmSwing()
    {
        RefreshAllArmControls();
    }

    /// <summary>
    /// 全ての腕の状態を更新
    /// </summary>
    public void RefreshAllArmControls()
    {
        // Resends each assigned slider's current value through its handler; this is needed because
        // assigning an unchanged value to a Slider fires no onValueChanged.
        if (armUpDownSlider != null)
        {
            OnArmUpDownSliderChanged(armUpDownSlider.value);
        }
        
        if (armFrontBackSlider != null)
        {
            OnArmFrontBackSliderChanged(armFrontBackSlider.value);
        }
        
        if (forearmStretchSlider != null)
        {
            OnForearmStretchSliderChanged(forearmStretchSlider.value);
        }
    }

    /// <summary>
    /// Assigns the three plain sliders directly, and each assignment fires its handler so the arm
    /// follows; the Slider clamps each number to its current limits. With the default mappings this
    /// gives muscle values of 1 for stretch 80, 0.325 for front/back 6 and 0.333 for up/down 60.
    /// </summary>
    public void SetToTPose()
    {
        // 腕をT字型に設定
        forearmStretchSlider.value = 80f;
        armFrontBackSlider.value = 6f;
        armUpDownSlider.value = 60f;
    }
}
