// Stand-in for the Unity engine's Time. Each frame advances a fixed step, 1 / Application.targetFrameRate
// (30 when unset), scaled by timeScale; realtimeSinceStartup advances by the unscaled step, so runs
// are repeatable. Inside FixedUpdate, deltaTime and time are the fixed step and the fixed time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Real, s_FixedTime;
        internal static bool s_InFixed;
        static float s_Delta, s_Unscaled;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float unscaledDeltaTime { get { return s_Unscaled; } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }

        internal static void Advance()
        {
            float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            s_Unscaled = step;
            s_Delta = step * timeScale;
            s_Time += s_Delta;
            s_Real += step;
            frameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_Real = s_FixedTime = 0;
            s_Delta = s_Unscaled = 0f;
            s_InFixed = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
