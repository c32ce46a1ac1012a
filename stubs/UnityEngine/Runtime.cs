// Stand-in for the Unity engine's services: Time, Input, PlayerPrefs, Application, Screen, Debug,
// QualitySettings, scene loading, Social, the phone (Handheld, the Android bridge) and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub, while Unity lets code set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        internal static float unscaledTime;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 rotationRate;
    }

    /// <summary>Input as the host sets it for the next frames (Host.Pointer, Host.Key, Host.Gyro).</summary>
    public static class Input
    {
        internal static bool pressed, last, down, up;
        internal static readonly HashSet<string> keys = new HashSet<string>();
        public static Vector3 mousePosition { get; internal set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        /// <summary>
        /// Only button 0 can be pressed in this stub, so buttons 1 and 2 always read false, while
        /// Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKey(string name) => keys.Contains(name);

        internal static void BeginFrame()
        {
            down = pressed && !last;
            up = !pressed && last;
            last = pressed;
        }
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
    }

    public static class Application
    {
        /// <summary>The genuine-copy check: this build is never genuine.</summary>
        public static bool genuine => false;
        public static bool isEditor => false;
        /// <summary>
        /// A fixed string here, while Unity returns the version set for the build.
        /// </summary>
        public static string version => "1.0";

        /// <summary>The folder named by the setting PERSISTENT_DATA_PATH, else one under the temporary folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>No browser here: the address goes to the log.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>Of the size that the host sets (Host.ScreenSize), 1920x1080 unless it does.</summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        /// <summary>
        /// Only stored here, while on a device Unity applies it to the screen's dimming.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Nothing is drawn here, while Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    public static class QualitySettings
    {
        internal static int level = 5;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>The phone: no motor here, the vibration goes to the log.</summary>
    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    /// <summary>The Android side is not here: each call goes to the log and hands back a plain object.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        protected AndroidJavaObject(string className, bool quiet) { this.className = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, true) =>
            Debug.Log("Android: new " + className + "(" + Arguments(args) + ")");

        static string Arguments(object[] args) => string.Join(", ", (args ?? new object[] { null }).Select(a => a?.ToString() ?? "null"));

        public void Call(string methodName, params object[] args) => Debug.Log("Android: " + className + "." + methodName + "(" + Arguments(args) + ")");
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Result<T>(className + "." + methodName + "()"); }
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Result<T>(className + "." + fieldName);

        static T Result<T>(string name) =>
            typeof(T) == typeof(string) ? (T)(object)name : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, true) : default;
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    /// <summary>Hands each call to the active social platform; before one is activated, a local one whose player is not signed in.</summary>
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get => active ??= new LocalPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public string userName => "";
            public void Authenticate(Action<bool> callback) => callback(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
            public void ShowAchievementsUI() => Debug.Log("Achievements: not signed in");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>Scenes are the builders the host registered (Host.AddScene). A load during a frame happens at its end.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        /// <summary>
        /// The mode is ignored here, so an additive load replaces the scene as a single load would,
        /// whereas Unity keeps the scenes already loaded on an additive load.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Load(sceneName);
        static void Load(object scene)
        {
            if (Engine.inFrame) Engine.pendingLoad = scene;
            else Engine.Load(scene);
        }

        /// <summary>Progress stops at 0.9 until allowSceneActivation is set.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadAsync(sceneName);
        static AsyncOperation LoadAsync(object scene)
        {
            var operation = new AsyncOperation();
            Engine.loading.Add((operation, scene));
            return operation;
        }
    }
}
