/*
 * Resizes the video view and drives the playback slider, then checks the fitted size and position
 * and when the slider follows playback after frames run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VideoTests : SceneTest
{
    /// <summary>
    /// Worked numbers: x is 50 plus half the unused width. A 720x1280 view scales by 720/1280 to
    /// 405 wide and sits at 50 + (1280 - 405) / 2 = 487.5. A 640x480 view scales up to 960 and sits
    /// at 210.
    /// </summary>
    [Theory]
    [InlineData(1920f, 1080f, 1280f, 720f, 50f)]
    [InlineData(720f, 1280f, 405f, 720f, 487.5f)]
    [InlineData(640f, 480f, 960f, 720f, 210f)]
    public void TheVideoViewFitsInside1280x720WithItsAspectKept(float width, float height, float fitWidth, float fitHeight, float x)
    {
        var view = scene.videoFit.GetComponent<RectTransform>();
        view.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        view.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        Frames();

        Assert.Equal(fitWidth, view.rect.width, 3);
        Assert.Equal(fitHeight, view.rect.height, 3);
        Assert.Equal(x, view.anchoredPosition.x, 3);
        Assert.Equal(245f, scene.videoSeek.videoSlider.GetComponent<RectTransform>().anchoredPosition.x);
    }

    [Fact]
    public void TheSliderFollowsPlaybackADragSeeksAndFollowingWaits20FramesAfterRelease()
    {
        Slider slider = scene.videoSeek.videoSlider;
        Frames(60);
        Assert.Equal(1f, slider.value, 3);

        // While the slider is pressed, setting its value seeks the player at once, and the next
        // frame does not pull the slider back.
        scene.videoSeek.OnSliderPointerDown();
        slider.value = 42f;
        Assert.Equal(42.0, scene.videoPlayer.time);
        Frames();
        Assert.Equal(42f, slider.value);

        // After release the slider keeps 42 for 20 frames, then follows the player's time on the
        // 21st.
        scene.videoSeek.OnSliderPointerUp();
        Frames(20);
        Assert.Equal(42f, slider.value);
        Frames();
        Assert.Equal((float)scene.videoPlayer.time, slider.value);
        Assert.True(slider.value > 42.3f);
    }
}
