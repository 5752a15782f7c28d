// Stand-in for UnityEngine.Time (Unity engine): game time of the frame loop, 30 frames a second
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameSeconds; }
        }

        // このフレームが始まった時刻 (秒)
        public static float time
        {
            get { return (float)Engine.time; }
        }
    }
}
