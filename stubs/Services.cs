// Stand-in for Unity's services (UnityEngine, UnityEngine.SceneManagement): scenes, Resources,
// PlayerPrefs in a file, JsonUtility, Application, Debug, Screen and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; private set; }
        internal Scene(string name) : this() { this.name = name; }
    }

    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string name) { Engine.LoadSceneLater(name); }
        public static AsyncOperation LoadSceneAsync(string name) { Engine.LoadSceneLater(name); return new AsyncOperation(); }
        internal static void RaiseLoaded(Scene s) { if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single); }
        internal static void Clear() { sceneLoaded = null; }
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        internal static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string LastPart(string path) { return path.TrimEnd('/').Substring(path.TrimEnd('/').LastIndexOf('/') + 1); }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T)(Object)Prefab(path);
            if (typeof(T) == typeof(TextAsset))
            {
                var dir = Path.Combine(Folder, Path.GetDirectoryName(path));
                if (!Directory.Exists(dir)) return null;
                foreach (var f in Directory.GetFiles(dir))
                    if (Path.GetFileNameWithoutExtension(f) == LastPart(path)) return (T)(Object)Text(f);
                return null;
            }
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
            Object o;
            string key = typeof(T).Name + ":" + path;
            // Here any path gives a Sprite or AudioClip, with one kept per type and path. Unity
            // returns null when no asset is at the path.
            if (!placeholders.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(typeof(T), true);
                o.name = LastPart(path);
                placeholders[key] = o;
            }
            return (T)o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            if (typeof(T) == typeof(GameObject))
            {
                var keys = new List<string>(Engine.prefabBuilders.Keys);
                keys.Sort(string.CompareOrdinal);
                foreach (var k in keys)
                    if (k.StartsWith(path.TrimEnd('/') + "/")) list.Add((T)(Object)Prefab(k));
            }
            else if (typeof(T) == typeof(TextAsset) && Directory.Exists(Path.Combine(Folder, path)))
            {
                var files = Directory.GetFiles(Path.Combine(Folder, path));
                Array.Sort(files, string.CompareOrdinal);
                foreach (var f in files) list.Add((T)(Object)Text(f));
            }
            return list.ToArray();
        }

        static TextAsset Text(string file)
        {
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }

        static GameObject Prefab(string path)
        {
            GameObject go;
            if (Engine.prefabs.TryGetValue(path, out go)) return go;
            Func<GameObject> builder;
            if (!Engine.prefabBuilders.TryGetValue(path, out builder)) return null;
            go = Engine.BuildPrefab(builder);
            go.name = LastPart(path);
            Engine.prefabs[path] = go;
            return go;
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) data[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return data;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file in this stub, whereas Unity writes PlayerPrefs to disk
        /// on PlayerPrefs.Save or on quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var kv in data) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "i" + value); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int r;
            return Data.TryGetValue(key, out v) && v.StartsWith("i") && int.TryParse(v.Substring(1), out r) ? r : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
        }
    }

    public static class JsonUtility
    {
        // Public fields only, Dictionary fields left out, objects made without running a constructor.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Modify } }
        };

        static void Modify(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var p = info.Properties[i];
                // This stub includes only public fields, so private fields marked SerializeField
                // are left out. Unity's JsonUtility serializes them too.
                if (!(p.AttributeProvider is FieldInfo) || typeof(IDictionary).IsAssignableFrom(p.PropertyType))
                    info.Properties.RemoveAt(i);
            }
            var type = info.Type;
            if (!type.IsValueType) info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        }

        public static string ToJson(object obj) { return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3 }

    public static class Application
    {
        internal static string persistentDataPathValue = string.Empty;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { return persistentDataPathValue; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "minigame_Data"); } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; }
        public static void Quit() { Engine.quit = true; }

        internal static void Clear() { logMessageReceived = null; }

        internal static void Raise(string message, string stack, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(message, stack, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Emit(message, LogType.Log); }
        public static void LogWarning(object message) { Emit(message, LogType.Warning); }
        public static void LogError(object message) { Emit(message, LogType.Error); }

        static void Emit(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type == LogType.Error ? new System.Diagnostics.StackTrace(2).ToString() : string.Empty, type);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        internal static int widthValue = 1920, heightValue = 1080;
        public static int width { get { return widthValue; } }
        public static int height { get { return heightValue; } }
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { Delete = 127 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }
}
