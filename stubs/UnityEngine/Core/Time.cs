// Stand-in for Unity's Time (engine stand-in; see DESIGN.md): frames of a fixed 1/30 s, scaled and
// unscaled clocks advanced by the host loop (runs are repeatable).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;
        internal static float s_DeltaTime, s_Time, s_UnscaledTime, s_FixedTime;
        internal static bool s_InFixedStep;
        /// <summary>
        /// Starts at 1/30 s here; Unity's default fixed timestep is 0.02 s.
        /// </summary>
        static float s_FixedDeltaTime = FrameSeconds;
        static float s_TimeScale = 1f;

        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        /// <summary>
        /// Frame-stepped simulated time here; Unity measures real elapsed time, independent of
        /// frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0 ? 0 : value; } }

        internal static void Reset()
        {
            s_DeltaTime = s_Time = s_UnscaledTime = s_FixedTime = 0f;
            s_FixedDeltaTime = FrameSeconds;
            s_TimeScale = 1f;
            s_InFixedStep = false;
            maximumDeltaTime = 0.3333333f;
            frameCount = 0;
        }
    }
}
