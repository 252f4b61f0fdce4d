// Stand-in for UnityEngine.Time (engine absent): clocks that follow the stand-in's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameDelta;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        static float levelLoadTime;

        /// <summary>
        /// Unlike Unity, which reads the real clock and caps deltaTime at maximumDeltaTime, these
        /// clocks move only here, by whatever delta is passed.
        /// </summary>
        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }

        internal static void Clear()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            levelLoadTime = 0f;
        }
    }
}
