// Stand-in for Unity's runtime services: Time, Input, PlayerPrefs (kept in a file), Resources (data from the build
// output's Resources folder, prefabs the host registered, blank art placeholders), Application, Screen, QualitySettings, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_Unscaled;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Unscaled += dt;
            s_Time += deltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            frameCount = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
    }

    // the host sets the state between frames (Host.KeyDown, Host.MouseDown, Host.Touches ...)
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        internal static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static readonly Gyroscope gyro = new Gyroscope();
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            Array.Clear(s_MouseDown, 0, 3);
            Array.Clear(s_MouseUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            Array.Clear(s_Mouse, 0, 3);
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    // Typed like Unity's (a key read as another type gives the default), kept in the file that the environment
    // variable PLAYERPREFS_FILE names (by default playerprefs.txt beside the program), written at the end of each frame.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static bool s_Dirty;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt") : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3) continue;
                            string key = Unescape(p[1]);
                            if (p[0] == "i") s_Values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                            else if (p[0] == "f") s_Values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                            else s_Values[key] = Unescape(p[2]);
                        }
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        static void Set(string key, object value) { Values[key] = value; s_Dirty = true; }
        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) s_Dirty = true; }
        public static void DeleteAll() { Values.Clear(); s_Dirty = true; }

        public static void Save()
        {
            if (s_Values == null) return;
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(value).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
            s_Dirty = false;
        }

        internal static void Flush() { if (s_Dirty) Save(); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Bounds, pivot and pixels per unit are fixed placeholder values in writable fields here,
        /// unlike Unity, where a sprite's read-only properties come from its texture and import
        /// settings.
        /// </summary>
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
        public Vector2 pivot = new Vector2(50f, 50f);
        public float pixelsPerUnit = 100f;
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

        static bool IsArt(Type t)
        {
            return typeof(Sprite).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t)
                || typeof(AudioClip).IsAssignableFrom(t) || typeof(TMPro.TMP_FontAsset).IsAssignableFrom(t);
        }

        static TextAsset LoadText(string path)
        {
            if (s_Assets.TryGetValue("text:" + path, out Object cached)) return (TextAsset)cached;
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
                    asset.name = Path.GetFileName(path);
                    s_Assets["text:" + path] = asset;
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// Untyped loading finds only registered prefabs and text files, never art, whereas Unity
        /// returns whatever asset sits at the path.
        /// </summary>
        public static Object Load(string path)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject prefab) && prefab) return prefab;
            return LoadText(path);
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject)) return s_Prefabs.TryGetValue(path, out GameObject prefab) && prefab ? prefab : null;
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(Object)) return Load(path);
            if (!IsArt(type)) return null;
            // For an art type this stub makes and caches a blank instance under the type name and
            // path whether or not any asset exists there, unlike Unity, which returns null when
            // nothing of that type is found.
            string key = type.Name + ":" + path;
            if (!s_Assets.TryGetValue(key, out Object art))
            {
                art = (Object)Activator.CreateInstance(type);
                art.name = Path.GetFileName(path);
                s_Assets[key] = art;
            }
            return art;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    public static class Application
    {
        public static string identifier = "com.towerdefence.game";
        public static int targetFrameRate = -1;

        /// <summary>
        /// Only prints the link, unlike Unity, which opens it with the system's default handler;
        /// Quit likewise only prints instead of closing the player.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name, true); }
    }


    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes here, whereas Unity's Screen.width and height are read-only and
        /// report the current window or display.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int antiAliasing;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go only to standard error with a prefix, whereas Unity sends them to its
        /// console and log.
        /// </summary>
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }
}
