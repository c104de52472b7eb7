// Stand-in for the Unity engine (not Unity's code): time, the application and its data folder,
// logging, random numbers, saved preferences, input set by the host, the camera and 2D picking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

    public static class Time {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = 1 / 30f;
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
        internal static void advance(float dt) { deltaTime = dt; time += dt; }
        internal static void reset() { time = 0; deltaTime = 1 / 30f; }
    }

    public static class Application {
        public static string persistentDataPath {
            get {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // The folder comes from GAME_DATA_DIR, or userdata under the working directory,
                // and is created on every read; Unity picks a per-application folder of its own.
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "userdata" : dir).TrimEnd('/');
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static void LoadLevel(string name) { Engine.requestLevel(name); }
        public static void LoadLevel(int index) { Engine.requestLevel(index); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
        /// <summary>
        /// Only logs the address; no browser or other program is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class SystemInfo {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// The same fixed string on every machine, where Unity reports the device's model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    // Debug.Log and print go to Player.log in the data folder; exceptions also to standard error.
    public static class Debug {
        static readonly object sync = new object();
        static string logPath;
        internal static void reset() { lock (sync) logPath = null; }

        public static void Log(object message) { write(message?.ToString() ?? "Null"); }
        public static void LogError(object message) { write("Error: " + message); }
        public static void LogException(Exception e) {
            write("Exception: " + e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
        static void write(string line) {
            lock (sync) {
                if (logPath == null) logPath = Path.Combine(Application.persistentDataPath, "Player.log");
                File.AppendAllText(logPath, line + "\n");
            }
        }
    }

    public static class Random {
        static System.Random rand = make();
        static System.Random make() {
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            return int.TryParse(seed, out int s) ? new System.Random(s) : new System.Random();
        }
        internal static void reseed() { rand = make(); }
        public static int Range(int min, int max) { return max <= min ? min : rand.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rand.NextDouble() * (max - min); }
    }

    // Saved as readable "type key=value" lines in PlayerPrefs.txt in the data folder, rewritten
    // on every change.
    public static class PlayerPrefs {
        static Dictionary<string, KeyValuePair<string, string>> values;
        static string path;

        internal static void reload() {
            values = new Dictionary<string, KeyValuePair<string, string>>();
            path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path)) {
                int space = line.IndexOf(' '), eq = line.IndexOf('=');
                if (space > 0 && eq > space)
                    values[line.Substring(space + 1, eq - space - 1)] = new KeyValuePair<string, string>(line.Substring(0, space), line.Substring(eq + 1));
            }
        }
        static string get(string key, string type) {
            if (values == null) reload();
            return values.TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
        }
        static void set(string key, string type, string value) {
            if (values == null) reload();
            // Line breaks in a stored string become spaces, so GetString can return other text
            // than was set, whereas Unity returns the string unchanged.
            values[key] = new KeyValuePair<string, string>(type, value.Replace("\n", " "));
            File.WriteAllLines(path, values.Select(p => p.Value.Key + " " + p.Key + "=" + p.Value.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(get(key, "int"), out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return get(key, "string") ?? defaultValue; }
        public static void SetString(string key, string value) { set(key, "string", value); }
    }

    public enum KeyCode { None, Escape, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets the pointer, keys and touches for the coming frame; the game reads them.
    public static class Input {
        static bool held, wasHeld, nextHeld;
        static Vector3 pointer;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static Touch[] currentTouches = new Touch[0], nextTouches = new Touch[0];

        public static void hostPointer(Vector3 position, bool down) { pointer = position; nextHeld = down; }
        public static void hostKey(KeyCode key) { nextKeys.Add(key); }
        public static void hostTouch(Vector2 position, TouchPhase phase) {
            nextTouches = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
        }

        internal static void reset() { held = wasHeld = nextHeld = false; keys.Clear(); nextKeys.Clear(); currentTouches = nextTouches = new Touch[0]; }
        internal static void beginFrame() {
            wasHeld = held; held = nextHeld;
            keys = nextKeys; nextKeys = new HashSet<KeyCode>();
            currentTouches = nextTouches; nextTouches = new Touch[0];
        }

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only Fire1 is known, and any other button name gives false, where Unity throws for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButton(string button) { return button == "Fire1" && held; }
        public static bool GetButtonDown(string button) { return button == "Fire1" && held && !wasHeld; }
        public static bool GetButtonUp(string button) { return button == "Fire1" && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(string name) {
            // Names other than escape, left and right give false, even names Unity knows such as
            // "space"; Unity throws only for a key name it does not know.
            return name == "escape" ? keys.Contains(KeyCode.Escape) : name == "left" ? keys.Contains(KeyCode.LeftArrow)
                : name == "right" && keys.Contains(KeyCode.RightArrow);
        }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return currentTouches; } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }
    }

    // An orthographic camera whose screen coordinates are its world coordinates.
    public class Camera : Behaviour {
        public float orthographicSize = 5;
        public float aspect = 0.5625f;
        public static Camera main {
            get {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy) return go.GetComponent<Camera>();
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
    }

    public class Collider2D : Behaviour {
        public Vector2 size = Vector2.one;
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }
    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D {
        // Finds the active collider whose bounds hold the point; the direction is not used.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            foreach (GameObject go in Engine.objects.ToArray().Reverse()) {
                if (!go.activeInHierarchy) continue;
                Collider2D c = go.GetComponent<Collider2D>();
                if (c != null && c.enabled && c.bounds.Contains(origin)) return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class ExecuteInEditMode : Attribute { }
}
