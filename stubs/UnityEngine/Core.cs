// Stand-in for the Unity engine (UnityEngine): values, time, random numbers, logging, PlayerPrefs,
// application and device facts, input, 2D raycasts and resources. No renderer, no sound device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
    }

    public static class Mathf
    {
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// NextDouble is below 1, so this never returns max, while Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Time
    {
        /// <summary>Scaled game time, advanced by the host one step a frame.</summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        static bool started;

        /// <summary>Written to Player.log in Application.persistentDataPath, begun anew each run as a Unity player does.</summary>
        public static void Log(object message)
        {
            string path = Path.Combine(Application.persistentDataPath, "Player.log");
            if (!started) File.WriteAllText(path, string.Empty);
            started = true;
            File.AppendAllText(path, message + Environment.NewLine);
        }

        /// <summary>
        /// Errors go to stderr and not to Player.log, while a Unity player writes them into the
        /// same log as Log.
        /// </summary>
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on each set.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>(); public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>(); }

        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
                }
                return store;
            }
        }

        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }

        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }

        public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; Save(); }
    }

    public enum SystemLanguage { English, French }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>French when LANG starts with "fr", else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("fr") ? SystemLanguage.French : SystemLanguage.English; }
        }

        /// <summary>
        /// Always reports a local network, even with no connection, unlike Unity, which reports the
        /// device's real state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>PERSISTENT_DATA_PATH when set, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Stands in for the browser: prints the address.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[browser] " + url); }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name, where Unity reports the actual device model.
        /// </summary>
        public static string deviceModel { get { return "Desktop PC"; } }
    }

    public static class Input
    {
        static bool down, held, up;
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>The host sets the pointer for each frame: down on one frame, held, up on one.</summary>
        public static void SetPointer(Vector3 position, bool isDown, bool isHeld, bool isUp)
        {
            mousePosition = position;
            down = isDown;
            held = isHeld;
            up = isUp;
        }

        /// <summary>
        /// The button argument is not read: every button reads the one pointer that SetPointer set,
        /// where Unity tells the buttons apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return down; }
        public static bool GetMouseButton(int button) { return held; }
        public static bool GetMouseButtonUp(int button) { return up; }
    }

    public class Camera
    {
        public static Camera main { get; } = new Camera();
        /// <summary>Screen units are world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, 0f); }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>The enabled box under the point nearest the camera (lowest z), then the later in hierarchy order.</summary>
        public static RaycastHit2D Raycast(Vector2 point, Vector2 direction)
        {
            var hit = new RaycastHit2D();
            float bestZ = float.MaxValue;
            foreach (GameObject g in EngineLoop.SceneObjects().Where(g => g.activeInHierarchy))
                foreach (BoxCollider2D box in g.components.OfType<BoxCollider2D>().Where(b => b.enabled))
                {
                    Vector3 p = g.transform.position, s = g.transform.lossyScale;
                    // The direction is not read, so this is a point test. Each box is centred on
                    // its object and never rotated, and lossyScale stretches it.
                    if (Math.Abs(point.x - p.x) > box.size.x * s.x / 2f || Math.Abs(point.y - p.y) > box.size.y * s.y / 2f || p.z > bestZ) continue;
                    bestZ = p.z;
                    hit.collider = box;
                }
            return hit;
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset read from Resources/path.txt beside the program; null when missing.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        /// <summary>
        /// The type is not read: a TextAsset comes back whatever type is asked, where Unity returns
        /// only an asset of that type.
        /// </summary>
        public static Object Load(string path, Type type) { return Load(path); }
    }

    public class AudioClip : Object { }

    /// <summary>Stands in for the sound device: prints the clip that plays.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip.name); }
    }

    public static class ScreenCapture
    {
        /// <summary>Stands in for the screen grab: writes a blank placeholder file (relative names under persistentDataPath).</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new byte[0]);
        }
    }

    /// <summary>Editor-only drawing: does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class HideInInspector : Attribute { }
}
