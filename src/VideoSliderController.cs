/*
 * Keeps a UI slider in step with a VideoPlayer's playback time in seconds and lets dragging it
 * seek. While the pointer is down, Update stops writing to the slider and each value change seeks
 * the video. On release the final value is applied, and Update waits 20 frames before following
 * videoPlayer.time again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoSliderController : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public Slider videoSlider;
    private bool isDragging = false;
    private int framesToWait = 0;

    void Awake()
    {
        // Replaces any inspector assignment with the player on the object named "Video Player".
        videoPlayer = GameObject.Find("Video Player").GetComponent<VideoPlayer>();
    }

    void Update()
    {
        // ビデオプレイヤーが設定されていない場合はエラーを防ぐ
        if (!videoPlayer) return;

        // もしフレーム調整のカウントがまだ残っていれば、Update の処理をスキップ
        if (framesToWait > 0)
        {
            framesToWait--;
            return;
        }

        // ユーザーがスライダーをドラッグしていない場合のみ自動更新
        if (!isDragging)
        {
            videoSlider.value = (float)videoPlayer.time;
        }
    }

    // スライダー操作開始時（クリックなど）、自動更新を止める
    public void OnSliderPointerDown()
    {
        isDragging = true;
    }

    // スライダー操作終了時、最終の値をビデオに反映し、自動更新を再開
    public void OnSliderPointerUp()
    {
  
        isDragging = false;
        // For these 20 frames Update leaves the slider alone instead of copying videoPlayer.time
        // back into it.
        framesToWait = 20;
        videoPlayer.time = videoSlider.value;
    }

    // スライダーの値が変わったとき（ドラッグ中はビデオに反映）
    public void OnSliderValueChanged()
    {
        if (isDragging)
        {
            videoPlayer.time = videoSlider.value;
        }
    }
}
