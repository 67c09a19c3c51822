// Plain stand-in for the Unity engine: Time on the headless player's virtual clock (frames of 1/60 s).
using System;

namespace UnityEngine
{
    public class Time
    {
        internal const float FrameLength = 1f / 60f;

        internal static double s_Time;
        private static double s_Unscaled;
        private static double s_FixedTime;
        private static float s_Delta;
        private static int s_Frame;
        private static bool s_InFixed;
        private static float s_FixedDelta = 0.02f;
        private static float s_TimeScale = 1f;
        private static float s_MaximumDelta = 1f / 3f;

        public static float deltaTime { get { return s_InFixed ? s_FixedDelta : s_Delta; } }
        /// <summary>
        /// Gives the raw frame delta with no smoothing, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }
        public static float fixedDeltaTime { get { return s_FixedDelta; } set { s_FixedDelta = value; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        public static float maximumDeltaTime { get { return s_MaximumDelta; } set { s_MaximumDelta = value; } }
        /// <summary>
        /// Moves by exactly 1/60 s per frame, like unscaledDeltaTime, instead of real elapsed time
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static int frameCount { get { return s_Frame; } }

        internal static void BeginFrame()
        {
            s_Frame++;
            s_Unscaled += FrameLength;
            s_Delta = Math.Min(FrameLength, s_MaximumDelta) * s_TimeScale;
            s_Time += s_Delta;
        }

        internal static bool NextFixedStep()
        {
            if (s_FixedDelta > 0f && s_FixedTime + s_FixedDelta <= s_Time + 1e-7)
            {
                s_FixedTime += s_FixedDelta;
                s_InFixed = true;
                return true;
            }
            s_InFixed = false;
            return false;
        }

        internal static void EndFixedSteps()
        {
            s_InFixed = false;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Unscaled = 0;
            s_FixedTime = 0;
            s_Delta = 0f;
            s_Frame = 0;
            s_InFixed = false;
            s_FixedDelta = 0.02f;
            s_TimeScale = 1f;
            s_MaximumDelta = 1f / 3f;
        }
    }
}
