// Stand-in for the engine's UnityEngine.Video.VideoPlayer. No decoding or drawing: it plays by
// moving time on by Time.deltaTime each frame, and seeks when time is set.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public double time;

        private void Update() => time += Time.deltaTime;
    }
}
