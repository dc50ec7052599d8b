// Stand-in for the Unity engine: Time, driven by the host's fixed frame step.
namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime
        {
            get { return Host.FrameStep * Host.timeScale; }
        }

        public static float time
        {
            get { return (float)Host.now; }
        }

        public static float timeScale
        {
            get { return Host.timeScale; }
            set { Host.timeScale = value; }
        }

        public static int frameCount
        {
            get { return Host.frameCount; }
        }
    }
}
