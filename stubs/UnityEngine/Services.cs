// A stand-in for the Unity engine, written for this project; it is not Unity's code.
// This file: PlayerPrefs, Application, Input, Resources, Debug, SceneManager.
// Host-side members (not Unity APIs) are marked HOST SIDE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Saved values, kept in memory. HOST SIDE: Load(path) reads a file and remembers its path; Save() writes back to it
    /// (nothing to do when no file was loaded, e.g. in tests). File: one value a line, "type TAB key TAB value" with
    /// type i (int), f (float) or s (string); backslash, tab, CR and LF in keys and values are escaped as \\ \t \r \n.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> store = new Dictionary<string, object>(StringComparer.Ordinal);
        static string path;

        public static void SetInt(string key, int value) { store[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return store.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetFloat(string key, float value) { store[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return store.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static void SetString(string key, string value) { store[key] = value ?? ""; }
        public static string GetString(string key, string defaultValue = "") { object v; return store.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }

        /// <summary>HOST SIDE: replaces the values in memory with the file's (none if it is missing) and remembers the path.</summary>
        public static void Load(string filePath)
        {
            store.Clear();
            path = filePath;
            if (!File.Exists(filePath)) return;
            foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                int i; float f;
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) store[key] = i;
                else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) store[key] = f;
                else if (parts[0] == "s") store[key] = value;
            }
        }

        /// <summary>Writes the values to the file given to Load; does nothing when none was loaded.</summary>
        public static void Save()
        {
            if (path == null) return;
            List<string> keys = new List<string>(store.Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder sb = new StringBuilder();
            foreach (string key in keys)
            {
                object v = store[key];
                string type = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
            File.Move(tmp, path, true);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
            }
            return sb.ToString();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>A desktop player: neither iPhone nor OSX.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get { return "1.0"; } }

        /// <summary>Raised by Quit after OnApplicationQuit; the host ends the run on it.</summary>
        public static event Action quitting;
        internal static bool quitRequested;

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

        /// <summary>OnApplicationQuit on every active behaviour, then the quitting event. Engine.Run stops after it.</summary>
        public static void Quit()
        {
            Engine.Deferred(() => Engine.ForEachActiveBehaviour(b =>
            {
                if (b.messages.OnApplicationQuit != null) Engine.Safe(() => b.messages.OnApplicationQuit(b));
            }));
            quitRequested = true;
            Action handler = quitting;
            if (handler != null) handler();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    /// <summary>Only key presses sent by the host. HOST SIDE: PressKey.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>HOST SIDE: GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            if (queued.Count == 0) return;
            down.UnionWith(queued);
            queued.Clear();
        }
        internal static void EndFrame() { down.Clear(); }
        internal static void Clear() { down.Clear(); queued.Clear(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite[]> sprites = new Dictionary<string, Sprite[]>(StringComparer.Ordinal);

        /// <summary>For Sprite: blank sprites named after the files (without extension, sorted) in the folder
        /// Resources/path beside the program; none if there is no such folder. Other types: none.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(Object)) return new T[0];
            Sprite[] found;
            if (!sprites.TryGetValue(path, out found))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                List<string> names = new List<string>();
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir))
                        if (!file.EndsWith(".meta", StringComparison.Ordinal)) names.Add(Path.GetFileNameWithoutExtension(file));
                names.Sort(StringComparer.Ordinal);
                found = new Sprite[names.Count];
                for (int i = 0; i < found.Length; i++) { found[i] = new Sprite(); found[i].name = names[i]; }
                sprites[path] = found;
            }
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)(Object)found[i];
            return result;
        }
    }

    /// <summary>Each message is printed to standard output at once, one WriteLine each.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogException(Exception exception) { Console.Out.WriteLine(exception.ToString()); }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    /// <summary>Returned by SceneManager.LoadSceneAsync; done once the scene is loaded at the start of the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
        /// <summary>The objects without a parent, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.roots) if (!go.destroyed) list.Add(go);
            return list.ToArray();
        }
    }

    /// <summary>One scene at a time. HOST SIDE: RegisterScene gives each scene a builder that creates its objects.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.Ordinal);
        internal static string active = "";

        /// <summary>HOST SIDE: the builder creates the scene's objects when it loads.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object at once (OnDisable, OnDestroy, coroutines stopped), then builds the scene.</summary>
        public static void LoadScene(string name)
        {
            if (!Known(name)) return;
            LoadNow(name);
        }

        /// <summary>Does what LoadScene does at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (!Known(name)) { op.isDone = true; return op; }
            Engine.pendingScene = name;
            Engine.pendingSceneOperation = op;
            return op;
        }

        public static Scene GetActiveScene() { return new Scene(active); }

        internal static void LoadNow(string name)
        {
            Engine.DestroyAll();
            active = name;
            scenes[name]();
        }

        static bool Known(string name)
        {
            if (name != null && scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
            return false;
        }
    }
}
