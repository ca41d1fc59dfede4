// Stand-in for UnityEngine.Time (Unity engine), plain, for running the game without Unity.
// Stubs.Runner steps frames of 1/60 s; Time.deltaTime = 1/60 x timeScale. Read inside FixedUpdate,
// deltaTime and time give the physics step, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        private static float scale = 1f;
        private static float fixedStep = 0.02f;

        // Engine clocks, in double so that long runs do not drift.
        internal static double now;
        internal static double fixedNow;
        internal static float frameDelta;
        internal static bool inFixedStep;
        internal static int frames;

        public static float deltaTime { get { return inFixedStep ? fixedStep : frameDelta; } }
        public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
        public static float unscaledDeltaTime { get { return frames > 0 ? FrameSeconds : 0f; } }
        public static int frameCount { get { return frames; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value; }
        }

        // Runner.Boot: the clock starts again, at normal speed.
        private static void ResetForBoot()
        {
            scale = 1f;
            fixedStep = 0.02f;
            now = 0;
            fixedNow = 0;
            frameDelta = 0f;
            inFixedStep = false;
            frames = 0;
        }
    }
}
