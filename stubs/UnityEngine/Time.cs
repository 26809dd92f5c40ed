// Stands in for Unity's engine type UnityEngine.Time. It advances only by the host's frame step.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_timeScale = 1f;

        public static float realtimeSinceStartup { get; private set; }
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * s_timeScale;
            time += deltaTime;
            // Grows only by the host's step, not by wall-clock time as in Unity.
            realtimeSinceStartup += step;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            realtimeSinceStartup = 0f;
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }
}
