/*
 * Keeps one HandPositionMeasurement filter per hand landmark, 21 for each hand, and routes raw
 * positions through them. Start fills in the filters, tags them and gives them the global
 * settings, then scales some of them by landmark group. Update compares the global settings with
 * the last values seen and, on any change, reapplies the globals followed by the same group
 * scaling. Callers pass each sample to UpdatePos and get the filtered position back, and can call
 * ResetHandFilters so every filter starts over from its next sample.
 */
using UnityEngine;

public class HandFilterManager : MonoBehaviour
{
    [Header("Hand Filter Settings")]
    public HandPositionMeasurement[] LHmeasurements = new HandPositionMeasurement[21];
    public HandPositionMeasurement[] RHmeasurements = new HandPositionMeasurement[21];

    [Header("Global Hand Filter Settings")]
    [Range(0.01f, 1f)] public float globalSmoothingFactor = 0.3f;
    [Range(0.001f, 0.5f)] public float globalJumpThreshold = 0.1f;
    [Range(0.1f, 5f)] public float globalVelocityLimit = 2f;

    /// <summary>
    /// Snapshots of the global settings from the last check, used only to detect edits.
    /// </summary>
    private float lastSmoothingFactor;
    private float lastJumpThreshold;
    private float lastVelocityLimit;

    void Start()
    {
        InitializeHandFilters();
        lastSmoothingFactor = globalSmoothingFactor;
        lastJumpThreshold = globalJumpThreshold;
        lastVelocityLimit = globalVelocityLimit;
    }

    void Update()
    {
        // Detect parameter changes and update filters
        CheckForParameterChanges();
    }

    private void CheckForParameterChanges()
    {
        bool hasChanges = false;

        // Mathf.Approximately ignores float-noise differences, and an edit from the Inspector or
        // from code is picked up on the next Update.
        if (!Mathf.Approximately(lastSmoothingFactor, globalSmoothingFactor))
        {
            lastSmoothingFactor = globalSmoothingFactor;
            hasChanges = true;
        }

        if (!Mathf.Approximately(lastJumpThreshold, globalJumpThreshold))
        {
            lastJumpThreshold = globalJumpThreshold;
            hasChanges = true;
        }

        if (!Mathf.Approximately(lastVelocityLimit, globalVelocityLimit))
        {
            lastVelocityLimit = globalVelocityLimit;
            hasChanges = true;
        }

        if (hasChanges)
        {
            UpdateGlobalFilterSettings();
            Debug.Log($"[HandFilter] Parameters updated - Smoothing: {globalSmoothingFactor:F3}, Threshold: {globalJumpThreshold:F3}, Velocity: {globalVelocityLimit:F1}");
        }
    }

    private void InitializeHandFilters()
    {
        // Initialize left hand filters
        for (int i = 0; i < 21; i++)
        {
            if (LHmeasurements[i] == null)
            {
                LHmeasurements[i] = new HandPositionMeasurement();
            }

            // Hand part 1 marks the left hand and 2 the right; the filter uses these only to label
            // its jump log.
            LHmeasurements[i].SetLandmarkInfo(1, i);
            LHmeasurements[i].smoothingFactor = globalSmoothingFactor;
            LHmeasurements[i].jumpThreshold = globalJumpThreshold;
            LHmeasurements[i].velocityLimit = globalVelocityLimit;
        }

        // Initialize right hand filters
        for (int i = 0; i < 21; i++)
        {
            if (RHmeasurements[i] == null)
            {
                RHmeasurements[i] = new HandPositionMeasurement();
            }

            RHmeasurements[i].SetLandmarkInfo(2, i);
            RHmeasurements[i].smoothingFactor = globalSmoothingFactor;
            RHmeasurements[i].jumpThreshold = globalJumpThreshold;
            RHmeasurements[i].velocityLimit = globalVelocityLimit;
        }

        // Set specialized parameters for different hand parts
        SetSpecializedFilterSettings();
    }

    private void SetSpecializedFilterSettings()
    {
        // Wrist joints - more stable
        int[] wristIndices = { 0, 1, 5, 9, 13, 17 };
        // The group factors multiply whatever is already set, so this must follow a reset to the
        // global values; running it twice compounds, e.g. smoothing 0.3 becomes 0.21 and then
        // 0.147.
        foreach (int idx in wristIndices)
        {
            if (idx < 21)
            {
                // Example with the defaults: smoothing 0.3 × 0.7 = 0.21 and threshold 0.1 × 0.8 =
                // 0.08 for these indices.
                LHmeasurements[idx].smoothingFactor *= 0.7f; // More smoothing
                LHmeasurements[idx].jumpThreshold *= 0.8f;   // More sensitive to jumps

                RHmeasurements[idx].smoothingFactor *= 0.7f;
                RHmeasurements[idx].jumpThreshold *= 0.8f;
            }
        }

        // Fingertips - faster response
        int[] tipIndices = { 4, 8, 12, 16, 20 };
        foreach (int idx in tipIndices)
        {
            // Example with the defaults: smoothing 0.39 and threshold 0.12 for the tips;
            // velocityLimit stays at the global value in both groups.
            LHmeasurements[idx].smoothingFactor *= 1.3f; // Less smoothing
            LHmeasurements[idx].jumpThreshold *= 1.2f;   // Less sensitive to jumps

            RHmeasurements[idx].smoothingFactor *= 1.3f;
            RHmeasurements[idx].jumpThreshold *= 1.2f;
        }
    }

    public Vector3 UpdatePos(int part, int index, Vector3 pos)
    {
        // Part 1 selects the left-hand filters and any other value the right-hand ones, and an
        // index outside the array returns the raw position unfiltered. The first sample after
        // creation or reset comes back unchanged because it only initializes the filter.
        if (part == 1)
        {
            if (index >= 0 && index < LHmeasurements.Length)
            {
                LHmeasurements[index].SetObservedValue(pos);
                return LHmeasurements[index].x;
            }
            return pos;
        }
        else
        {
            if (index >= 0 && index < RHmeasurements.Length)
            {
                RHmeasurements[index].SetObservedValue(pos);
                return RHmeasurements[index].x;
            }
            return pos;
        }
    }

    // Method to update global filter settings (call from Inspector)
    public void UpdateGlobalFilterSettings()
    {
        // Every filter is rewritten from the globals before the group factors are reapplied, which
        // keeps the multiplications from compounding.
        if (LHmeasurements == null || RHmeasurements == null)
            return;

        for (int i = 0; i < 21; i++)
        {
            if (LHmeasurements[i] != null)
            {
                LHmeasurements[i].smoothingFactor = globalSmoothingFactor;
                LHmeasurements[i].jumpThreshold = globalJumpThreshold;
                LHmeasurements[i].velocityLimit = globalVelocityLimit;
            }

            if (RHmeasurements[i] != null)
            {
                RHmeasurements[i].smoothingFactor = globalSmoothingFactor;
                RHmeasurements[i].jumpThreshold = globalJumpThreshold;
                RHmeasurements[i].velocityLimit = globalVelocityLimit;
            }
        }

        SetSpecializedFilterSettings();
    }

    // Reset all filters (for new hand detection)
    public void ResetHandFilters()
    {
        // Each filter reinitializes from its next observed value and drops its velocity and
        // confidence history.
        for (int i = 0; i < 21; i++)
        {
            LHmeasurements[i]?.Reset();
            RHmeasurements[i]?.Reset();
        }
    }

    // Debug method to get filter status
    public string GetFilterStatus(int part, int index)
    {
        // Uses the same part convention as UpdatePos: 1 is left, anything else is right.
        HandPositionMeasurement[] measurements = part == 1 ? LHmeasurements : RHmeasurements;
        if (index >= 0 && index < measurements.Length && measurements[index] != null)
        {
            var filter = measurements[index];
            return $"Index {index}: Smooth={filter.smoothingFactor:F3}, Threshold={filter.jumpThreshold:F3}, Velocity={filter.velocityLimit:F1}";
        }
        return $"Index {index}: Invalid";
    }

    // Manual method to force update settings (can be called from UI or other scripts)
    public void ForceUpdateSettings()
    {
        UpdateGlobalFilterSettings();
        Debug.Log("[HandFilter] Force update completed");
    }
}
