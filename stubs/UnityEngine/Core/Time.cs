// Stand-in for Unity's Time (engine not available here).
namespace UnityEngine
{
    /// <summary>Frame time, advanced by PlayerLoopDriver.Step; scaled by timeScale as in Unity.</summary>
    public class Time
    {
        private static float s_TimeScale = 1f;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled seconds of the current frame.</summary>
        public static float deltaTime { get; private set; }

        /// <summary>Real seconds since the start, ignoring timeScale.</summary>
        public static float unscaledTime { get; private set; }

        /// <summary>A smoothed deltaTime.</summary>
        public static float smoothDeltaTime { get; private set; }

        /// <summary>Frames started so far.</summary>
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            unscaledTime += realDelta;
            deltaTime = realDelta * s_TimeScale;
            time += deltaTime;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
        }

        internal static void ResetTime()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            smoothDeltaTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
