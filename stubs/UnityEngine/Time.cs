// Stand-in for the Unity engine: Time, advanced by a fixed step each frame so that runs repeat.
namespace UnityEngine
{
    /// <summary>
    /// Time moves only on Advance, by a fixed 1/60 step, unlike Unity, whose deltaTime follows real
    /// frame time.
    /// </summary>
    public static class Time
    {
        public const float Step = 1f / 60f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static float deltaTime { get { return Step * timeScale; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }

        internal static void Advance()
        {
            frameCount++;
            time += Step * timeScale;
            unscaledTime += Step;
        }
    }
}
