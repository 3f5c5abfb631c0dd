// Stand-in for UnityEngine.Time (Unity engine): game time advanced by the frame loop (EngineHost.Step), scaled by timeScale.
namespace UnityEngine
{
    /// <summary>
    /// Every clock here moves only by Advance's frame steps, so realtimeSinceStartup is not
    /// wall-clock time, unlike Unity's.
    /// </summary>
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }

        internal static void Advance(float frameDelta)
        {
            unscaledDeltaTime = frameDelta;
            deltaTime = frameDelta * scale;
            time += deltaTime;
            unscaledTime += frameDelta;
            realtimeSinceStartup += frameDelta;
            frameCount++;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
