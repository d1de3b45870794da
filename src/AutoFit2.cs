/*
 * Every LateUpdate resizes this object's RectTransform to the largest size with the same aspect
 * ratio that fits within 1280 by 720. It then sets the anchored x so the box sits centred in a
 * 1280-wide span plus a 50-unit left margin, and positions an optional slider from its own width.
 * Once fitted, the next frame computes a factor of 1 and leaves the size unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoFit2 : MonoBehaviour
{
    private const float MaxWidth = 1280f;
    private const float MaxHeight = 720f;
    private const float LeftMargin = 50f;

    public Slider slider;

    public void LateUpdate()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        // 获取当前组件的宽度和高度
        if (rectTransform.rect.width == 0 || rectTransform.rect.height == 0)
        {
            // A zero width or height would make the scale ratios below divide by zero.
            return;
        }

        float componentWidth = rectTransform.rect.width;
        float componentHeight = rectTransform.rect.height;

        // 计算宽度和高度的缩放比例
        float widthScale = MaxWidth / componentWidth;
        float heightScale = MaxHeight / componentHeight;

        // 使用最小的缩放比例，确保不会超过1280x720的限制
        float scaleFactor = Mathf.Min(widthScale, heightScale);

        // 计算按比例缩放后的宽度和高度
        float scaledWidth = componentWidth * scaleFactor;
        // Example: 640 by 480 gives a width ratio of 2 and a height ratio of 1.5, so the factor is
        // 1.5 and the size becomes 960 by 720.
        float scaledHeight = componentHeight * scaleFactor;

        // 如果组件本身就小于1280x720，则按比例放大
        if (componentWidth < MaxWidth && componentHeight < MaxHeight)
        {
            // 按最小缩放比例放大
            if (widthScale > heightScale)
            {
                scaleFactor = heightScale;
            }
            else
            {
                scaleFactor = widthScale;
            }

            scaledWidth = componentWidth * scaleFactor;
            scaledHeight = componentHeight * scaleFactor;
        }

        // 设置缩放后的新尺寸
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scaledWidth);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, scaledHeight);

        // 设置左边距
        Vector2 currentPosition = rectTransform.anchoredPosition;
        // With the 960-wide example, x = (1280 - 960) / 2 + 50 = 210.
        float newX = (MaxWidth - scaledWidth) / 2f + LeftMargin;

        // 如果组件是竖屏，可以调整Y轴或进行其他处理
        if (componentHeight > componentWidth)
        {
            // 例如按需要调整位置
            newX = (MaxWidth - scaledWidth) / 2f + LeftMargin; // 示例，视需要调整
        }

        // 更新组件的位置
        rectTransform.anchoredPosition = new Vector2(newX, currentPosition.y);

        if (slider != null)
        {
            RectTransform sliderRect = slider.GetComponent<RectTransform>();

            // Example: a 400-wide slider gives 640 - 200 = 440, so the anchored x becomes (440 +
            // 50) / 2 = 245.
            float newSliderX = MaxWidth / 2 - (sliderRect.rect.width / 2);
            sliderRect.anchoredPosition = new Vector2((newSliderX + LeftMargin) / 2, sliderRect.anchoredPosition.y);
        }
    }
}
