// Stand-in for UnityEngine.Time: the game clock that PlayerLoop.RunFrame advances.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public sealed class Time
    {
        internal static double s_time;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        static float s_timeScale = 1f;
        static float s_fixedDeltaTime = 0.02f;
        /// <summary>
        /// Because the stopwatch starts when this class is initialised, realtimeSinceStartup counts
        /// from the first use of Time, not from the start of the game as in Unity.
        /// </summary>
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        const float MaximumDeltaTime = 1f / 3f;

        public static float time
        {
            get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
        }

        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_clock.Elapsed.TotalSeconds; }
        }

        public static float fixedTime
        {
            get { return (float)s_fixedTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value; }
        }

        internal static void Advance(float frameTime)
        {
            s_frameCount++;
            s_unscaledDeltaTime = frameTime;
            s_deltaTime = Math.Min(frameTime * s_timeScale, MaximumDeltaTime);
            s_time += s_deltaTime;
        }
    }
}
