// Stand-in for UnityEngine.Time (engine host, not rebuilt): see README.md.
namespace UnityEngine
{
    public sealed class Time
    {
        static double now;
        static double fixedNow;
        static double unscaledNow;
        static float delta;
        static float unscaledDelta;
        static int frames;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }

        public static float time { get { return (float)exactTime; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime { get { return unscaledDelta; } }

        public static float unscaledTime { get { return (float)unscaledNow; } }

        /// <summary>
        /// Unity reads a real clock that keeps moving within a frame; here it equals unscaledTime,
        /// which moves only when the host calls Advance.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }

        public static int frameCount { get { return frames; } }

        internal static double exactTime { get { return inFixedStep ? fixedNow : now; } }

        internal static void BeginFixedStep()
        {
            fixedNow += System.Math.Round(fixedDeltaTime, 6);
            inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void BeginFrame()
        {
            frames++;
        }

        internal static void Advance(double step)
        {
            unscaledDelta = (float)step;
            unscaledNow += step;
            delta = (float)(step * timeScale);
            now += step * timeScale;
        }

        internal static void Reset()
        {
            now = 0;
            fixedNow = 0;
            unscaledNow = 0;
            delta = 0f;
            unscaledDelta = 0f;
            frames = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
