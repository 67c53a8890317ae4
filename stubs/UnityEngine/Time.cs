// Plain stand-in for the Unity engine (renders nothing): game time. EngineHost advances it by a fixed
// step each frame; realtimeSinceStartup is host time (it advances with the frames, not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_DeltaTime, s_Time, s_RealTime, s_LevelLoadTime, s_FixedTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float realtimeSinceStartup { get { return s_RealTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_DeltaTime = s_Time = s_RealTime = s_LevelLoadTime = s_FixedTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
