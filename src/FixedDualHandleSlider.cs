using System;
using UnityEngine;
using UnityEngine.UI;

namespace CustomUI
{
    /// <summary>
    /// A range picked with two handles, each a UI Slider over the same bounds. A handle dragged past
    /// the other is held at it; every change of the pair raises OnValueChanged(low, high).
    /// </summary>
    public class FixedDualHandleSlider : MonoBehaviour
    {
        public Slider minHandle;
        public Slider maxHandle;

        public event Action<float, float> OnValueChanged;

        private bool placing;

        void Awake()
        {
            minHandle.onValueChanged.AddListener(OnMinHandleMoved);
            maxHandle.onValueChanged.AddListener(OnMaxHandleMoved);
        }

        public void SetRange(float min, float max)
        {
            placing = true;
            minHandle.minValue = maxHandle.minValue = min;
            minHandle.maxValue = maxHandle.maxValue = max;
            placing = false;
        }

        public void SetValues(float min, float max)
        {
            float high = Mathf.Clamp(max, maxHandle.minValue, maxHandle.maxValue);
            float low = Mathf.Min(Mathf.Clamp(min, minHandle.minValue, minHandle.maxValue), high);
            placing = true;
            minHandle.value = low;
            maxHandle.value = high;
            placing = false;
            OnValueChanged?.Invoke(low, high);
        }

        // Holding a handle re-enters its listener with the held value, which then raises the event.
        void OnMinHandleMoved(float low)
        {
            if (placing) return;
            if (low > maxHandle.value)
                minHandle.value = maxHandle.value;
            else
                OnValueChanged?.Invoke(low, maxHandle.value);
        }

        void OnMaxHandleMoved(float high)
        {
            if (placing) return;
            if (high < minHandle.value)
                maxHandle.value = minHandle.value;
            else
                OnValueChanged?.Invoke(minHandle.value, high);
        }
    }
}
