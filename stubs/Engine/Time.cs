// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    /// <summary>Frame timing, advanced by EngineLoop.Step.</summary>
    public static class Time
    {
        internal static double _time, _unscaledTime, _sinceLevelLoad;
        static float _fixedDeltaTime = 0.02f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)_time;
        public static float timeSinceLevelLoad => (float)_sinceLevelLoad;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime
        {
            get => _fixedDeltaTime;
            set => _fixedDeltaTime = value < 0.0001f ? 0.0001f : value;
        }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            // Unity caps deltaTime at Time.maximumDeltaTime, but this stub uses the passed seconds
            // uncapped, so one long step gives a large deltaTime.
            deltaTime = seconds * timeScale;
            _time += deltaTime;
            _unscaledTime += seconds;
            _sinceLevelLoad += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = _unscaledTime = _sinceLevelLoad = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            _fixedDeltaTime = 0.02f;
        }
    }
}
