// Stand-in for Unity's runtime services: Input (set by the host each frame), Screen, Debug,
// Application, PlayerPrefs (kept in a file), Resources (blank placeholders), SystemInfo, and
// the Android bridge standing for a device whose installed packages the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Input, platform and asset calls answer with fixed or host-set values instead of a real
    /// device. Only mouse button 0 is read, and touches and keys never register.
    /// </summary>
    public static class Input
    {
        static bool held, wasHeld, requested;
        static Vector3 requestedPos;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host: the pointer position in screen pixels and whether the button is held,
        /// taking effect at the next frame.</summary>
        public static void SetMouse(Vector2 position, bool buttonHeld) { requestedPos = position; requested = buttonHeld; mousePosition = position; }
        internal static void BeginFrame() { wasHeld = held; held = requested; mousePosition = requestedPos; }
        internal static void ResetState() { held = wasHeld = requested = false; requestedPos = mousePosition = Vector3.zero; }

        public static bool GetMouseButton(int b) => b == 0 && held;
        public static bool GetMouseButtonDown(int b) => b == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int b) => b == 0 && !held && wasHeld;
        public static int touchCount => 0;
        public static bool GetKeyDown(KeyCode k) => false;
        public static bool GetKey(KeyCode k) => false;
    }
    public enum KeyCode { None, Escape, Space }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 960;
        /// <summary>
        /// dpi is always 96, whatever the display.
        /// </summary>
        public static float dpi => 96;
        public static bool fullScreen { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>Host: where the log goes (standard output by default).</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object m) => Sink(m?.ToString() ?? "Null");
        public static void Log(object m, Object context) => Log(m);
        public static void LogWarning(object m) => Sink("Warning: " + m);
        public static void LogError(object m) => Sink("Error: " + m);
        public static void LogError(object m, Object context) => LogError(m);
        public static void LogException(Exception e) => Sink("Exception: " + e);
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void Break() { }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsEditor, OSXEditor }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        /// <summary>
        /// The system temporary folder stands in for the app's data folder.
        /// </summary>
        public static string persistentDataPath => Path.GetTempPath();
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        /// <summary>
        /// Quit only saves PlayerPrefs and the process keeps running, unlike Unity, where Quit ends
        /// the player.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); }
    }

    public static class PlayerPrefs
    {
        /// <summary>Host: the file progress is kept in.</summary>
        public static string FilePath { get => path; set { path = value; data = null; } }
        static string path = Path.Combine(Path.GetTempPath(), "zalmera-playerprefs.txt");
        static Dictionary<string, string> data;

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) data[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return data;
            }
        }
        public static void SetInt(string k, int v) => Data[k] = "i" + v;
        public static void SetFloat(string k, float v) => Data[k] = "f" + v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string k, string v) => Data[k] = "s" + v;
        public static int GetInt(string k, int d = 0) => Data.TryGetValue(k, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : d;
        public static float GetFloat(string k, float d = 0) => Data.TryGetValue(k, out var v) && v[0] == 'f' ? float.Parse(v.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : d;
        public static string GetString(string k, string d = "") => Data.TryGetValue(k, out var v) && v[0] == 's' ? v.Substring(1) : d;
        public static bool HasKey(string k) => Data.ContainsKey(k);
        public static void DeleteKey(string k) => Data.Remove(k);
        public static void DeleteAll() => Data.Clear();
        public static void Save() =>
            File.WriteAllLines(path, Data.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
    }

    public static class Resources
    {
        /// <summary>Length in seconds of a placeholder clip.</summary>
        public static float ClipLength = 1f;
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// Any path yields a fresh placeholder for clips, textures and sprites, unlike Unity, which
        /// returns null when no asset exists at the path. Other types give null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(AudioClip)) return new AudioClip(name, ClipLength);
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object)) return new Texture2D(256, 256) { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class SystemInfo
    {
        /// <summary>The same from start to start on one machine.</summary>
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static int systemMemorySize { get; set; } = 2048;
        public static int processorCount => Environment.ProcessorCount;
        public static string deviceModel { get; set; } = "stand-in";
    }

    /// <summary>Stands in for the Android bridge: a device whose installed packages the host
    /// sets (none by default). Starting an activity prints its package.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> InstalledPackages = new List<string>();
        readonly string kind; readonly object value;
        public AndroidJavaObject(string className, params object[] args) { kind = className; value = args.Length > 0 ? args[0] : null; }
        /// <summary>
        /// Only size, get and getLaunchIntentForPackage are answered, from InstalledPackages. Every
        /// other method returns a new object named after the method, and no Java call is made.
        /// </summary>
        public T Call<T>(string method, params object[] a)
        {
            switch (method)
            {
                case "size": return (T)(object)InstalledPackages.Count;
                case "get": return (T)(object)new AndroidJavaObject("PackageInfo", InstalledPackages[(int)a[0]]);
                case "getLaunchIntentForPackage": return (T)(object)(InstalledPackages.Contains((string)a[0]) ? new AndroidJavaObject("Intent", a[0]) : null);
                default: return (T)(object)new AndroidJavaObject(method);
            }
        }
        public void Call(string method, params object[] a)
        {
            if (method == "startActivity" && a.Length > 0 && a[0] is AndroidJavaObject intent)
                Debug.Log("startActivity " + intent.value);
        }
        /// <summary>
        /// Get returns the constructor's first argument whatever field is named.
        /// </summary>
        public T Get<T>(string field) => (T)value;
        public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject(field);
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
