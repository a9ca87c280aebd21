// Stand-in for the game engine's Time, Random, Debug, Application, Screen and QualitySettings (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which measures real elapsed time, this stub advances every clock by a fixed
    /// 1/60 s per Advance call. The scaled clocks add that step multiplied by timeScale.
    /// realtimeSinceStartup is this simulated unscaled clock, not wall time.
    /// </summary>
    public static class Time
    {
        public const float Step = 1f / 60f;
        internal static double t, ut, levelLoadTime;
        static float scale = 1f, dt = Step;
        static int frames;
        internal static void ResetClock() { t = ut = levelLoadTime = 0; scale = 1f; dt = Step; frames = 0; }
        internal static void Advance() { frames++; dt = Step * scale; t += dt; ut += Step; }
        public static float time => (float)t;
        public static float deltaTime => dt;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime => Step;
        public static float smoothDeltaTime => dt;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        /// <summary>
        /// Unity's default is 0.02; here it is 1/60. Nothing in this stub reads the value.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Step;
        public static float fixedTime => (float)t;
        public static float fixedUnscaledDeltaTime => Step;
        public static float timeSinceLevelLoad => (float)(t - levelLoadTime);
        public static float realtimeSinceStartup => (float)ut;
        public static int frameCount => frames;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
    }

    public static class Random
    {
        /// <summary>
        /// Unlike Unity, which seeds its generator differently on each start, this one starts from
        /// seed 0, so every run gives the same sequence until InitState is called.
        /// </summary>
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static float value => (float)rng.NextDouble();
        public static Vector2 insideUnitCircle
        {
            get { double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        /// <summary>
        /// Messages go into Host.Log instead of Unity's console, and the context object is ignored.
        /// </summary>
        public static void Log(object message) => Host.Log.Add(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Host.Log.Add("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Host.Log.Add("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e)
        {
            Host.Log.Add("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static void Break() { }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor, Switch }
    public enum SystemLanguage { English, French, German, Spanish, Italian, Japanese, Russian, Chinese, Unknown }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the company and product names. This stub takes
                // GAME_DATA_PATH, or a folder in the user's home when that variable is unset.
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".kg-data");
                System.IO.Directory.CreateDirectory(p);
                return p.TrimEnd('/', '\\');
            }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => System.IO.Path.Combine(dataPath, "StreamingAssets");
        public static string version = "1.0";
        public static string productName = "Game";
        public static string companyName = "Company";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// This value is fixed whatever the real operating system is, and systemLanguage is also
        /// fixed.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static void Quit() => Host.QuitRequested = true;
        public static void Quit(int exitCode) => Quit();
        /// <summary>
        /// The URL is only logged and never opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[url] " + url);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        static readonly Resolution[] list = {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        // Kept in the preferences, as the engine keeps its screen settings between starts.
        static Resolution current => new Resolution { width = PlayerPrefs.GetInt("Screenmanager Resolution Width", list[2].width), height = PlayerPrefs.GetInt("Screenmanager Resolution Height", list[2].height), refreshRate = 60 };
        /// <summary>
        /// These three resolutions are fixed. width and height come from the stored preferences,
        /// not from a real window, and the refresh rate is always 60.
        /// </summary>
        public static Resolution[] resolutions => (Resolution[])list.Clone();
        public static Resolution currentResolution => current;
        public static int width => current.width;
        public static int height => current.height;
        public static float dpi => 96f;
        public static bool fullScreen { get => PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) != 3; set => PlayerPrefs.SetInt("Screenmanager Fullscreen mode", value ? 1 : 3); }
        public static FullScreenMode fullScreenMode { get => fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; set => fullScreen = value != FullScreenMode.Windowed; }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
            fullScreen = fullscreen;
        }
        /// <summary>
        /// The refresh rate argument is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static void SetResolution(int width, int height, FullScreenMode mode) => SetResolution(width, height, mode != FullScreenMode.Windowed);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, Repaint, Layout, Used, Ignore }
    /// <summary>Stand-in for the immediate-mode GUI event; nothing produces one.</summary>
    public class Event
    {
        public static Event current;
        public EventType type;
        public void Use() => type = EventType.Used;
    }
}
