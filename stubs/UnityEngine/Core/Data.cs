// Stand-in for Unity's Time, Debug, Application, Screen, PlayerPrefs, Resources and SceneManager (no engine here): fixed frame time, stdout log, JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
        public static float timeScale = 1, fixedDeltaTime = Engine.FrameTime;
        public static int frameCount;
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            unscaledTime += unscaledDeltaTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas Unity gives true only in the editor or in a development build.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message} "
            + (Environment.GetEnvironmentVariable("UNITY_TRACE") == "1" ? e.StackTrace : e.StackTrace?.Split('\n')[0].Trim()));
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1).GetFrame(0)?.GetMethod()?.Name;
    }

    public static class Application
    {
        public static string version => Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0";
        public static bool runInBackground;
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void Quit() => Engine.Quit = true;
        /// <summary>
        /// Both overloads ignore which level is named and rebuild the one scene that
        /// Engine.SceneBuilder makes, at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index) => Engine.LoadScene();
        public static void LoadLevel(string name) => Engine.LoadScene();
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and settable here, whereas Unity reports the real screen size and lets neither
        /// value be assigned.
        /// </summary>
        public static int width = 1280, height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class PlayerPrefs
    {
        static string file;
        static JObject prefs;

        static JObject Prefs
        {
            get
            {
                var f = Path.Combine(Engine.DataPath, "playerprefs.json");
                if (f != file)
                {
                    file = f;
                    prefs = File.Exists(f) ? JObject.Parse(File.ReadAllText(f)) : new JObject();
                }
                return prefs;
            }
        }
        static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            // Writes the file on every set, whereas Unity writes on Save or on quit.
            Save();
        }

        internal static void Reload() => file = null;
        public static void Save() { lock (Prefs) File.WriteAllText(file, prefs.ToString()); }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Prefs[key]?.Type == JTokenType.Integer ? (int)Prefs[key] : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs[key]?.Type == JTokenType.String ? (string)Prefs[key] : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    // Data assets are <path>.json under the Resources folder (setting UNITY_RESOURCES, else src/Resources found upward
    // from the working or program folder); a missing data asset is null, art types give blank placeholders.
    public static class Resources
    {
        static string Folder()
        {
            var set = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            if (set != null) return set;
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                        return Path.Combine(d.FullName, "src", "Resources");
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        static bool IsArt(Type t) => t.Assembly == typeof(Object).Assembly && !typeof(Component).IsAssignableFrom(t);

        static Object Make(Type t, string name, JToken json)
        {
            var o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            if (json is JObject j) JsonConvert.PopulateObject(j.ToString(), o);
            o.name = name;
            return o;
        }

        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type t)
        {
            if (assets.TryGetValue(path, out var asset) && t.IsInstanceOfType(asset)) return asset;
            var file = Path.Combine(Folder(), path + ".json");
            if (File.Exists(file)) return Make(t, Path.GetFileName(path), JToken.Parse(File.ReadAllText(file)));
            // Missing art comes back as a blank object here, whereas Unity returns null.
            return IsArt(t) ? Make(t, Path.GetFileName(path), null) : null;
        }

        // A folder asset is <path>.json holding an array: names (art) or objects with a "name" (data).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var file = Path.Combine(Folder(), path + ".json");
            if (!File.Exists(file)) return new T[0];
            return JArray.Parse(File.ReadAllText(file))
                .Select(e => (T)Make(typeof(T), e.Type == JTokenType.String ? (string)e : (string)e["name"], e)).ToArray();
        }

        /// <summary>
        /// Frees nothing and returns nothing, whereas Unity's version returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) => Engine.LoadScene();
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
