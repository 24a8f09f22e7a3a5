// Stand-in for the engine's (UnityEngine) services: Time, Input, Screen, Application, Debug,
// Resources, PlayerPrefs (in memory for the run), the Android bridge (absent off a device) and
// SceneManager (scenes registered by the host and built in code).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        static float _deltaTime;

        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;

        /// <summary>Inside FixedUpdate this is the fixed step, as in the engine.</summary>
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : _deltaTime; internal set => _deltaTime = value; }
    }

    public enum KeyCode { None = 0, A = 97, D = 100, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in: the host presses a key for the coming frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);

        internal static void EndFrame() => down.Clear();
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static bool quitRequested;

        static Assembly Game => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");

        public static string productName => Game?.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? "";
        public static string version => Game?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "";

        /// <summary>The language of the current UI culture, Unknown where the engine has no such language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture && culture.Parent != culture)
                    culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>Raised when the game quits; the host ends then.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitRequested = true;
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        /// <summary>Loads Resources/path.* beside the game's assembly as a TextAsset, null if there is none.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
    }

    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: no Java VM off a device");
        public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: no Java VM off a device");
        public T GetStatic<T>(string fieldName) => throw new Exception("AndroidJavaObject: no Java VM off a device");
    }

    /// <summary>Off an Android device there is no Java class to reach, so this throws, as the engine does.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new Exception("AndroidJavaClass " + className + ": no Java VM off a device");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() => EngineLoop.SceneObjects().Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pending = -1;

        /// <summary>Stand-in: the host registers each scene's builder in build index order.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        /// <summary>As in the engine, the scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(string name) => pending = scenes.FindIndex(s => s.name == name) is int i && i >= 0 ? i : throw new ArgumentException("Scene '" + name + "' is not registered");
        public static void LoadScene(int buildIndex) => pending = buildIndex >= 0 && buildIndex < scenes.Count ? buildIndex : throw new ArgumentException("No scene at build index " + buildIndex);

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            active = new Scene { name = scenes[index].name, buildIndex = index };
            EngineLoop.LoadScene(scenes[index].name, scenes[index].build);
        }
    }
}
