// Stand-in for UnityEngine.Time: a fixed step of 1/60 s of game time per frame.
namespace UnityEngine
{
    public static class Time
    {
        public const float step = 1f / 60f;
        private static double now, levelLoadedAt;

        public static int frameCount { get; private set; }
        public static float deltaTime { get { return step; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float fixedDeltaTime { get { return step; } }
        public static float time { get { return (float)now; } }
        public static double timeAsDouble { get { return now; } }
        /// <summary>
        /// This follows game time in fixed steps rather than the wall clock, unlike Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadedAt); } }

        internal static void Advance() { frameCount++; if (frameCount > 1) now += step; }
        internal static void LevelLoaded() { levelLoadedAt = now; }
        internal static void Reset() { now = levelLoadedAt = 0; frameCount = 0; }
    }
}
