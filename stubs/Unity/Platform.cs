// Stand-in for the Unity engine: Application, Screen, Input/Touch, PlayerPrefs (a readable text file) and ScreenCapture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Spanish }

    public static class Application
    {
        static string dataPath;
        public static string identifier { get; set; } = "com.example.climber";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Unity's persistentDataPath is read-only; here it can be set, and setting it also reloads
        /// PlayerPrefs from the new folder.
        /// </summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Path.Combine(Path.GetTempPath(), identifier);
            set { dataPath = value; PlayerPrefs.Load(); }
        }
        /// <summary>
        /// Only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Settable with fixed defaults, unlike Unity's read-only values that follow the real
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host drives it: SimulateMouse each frame (and touches if it wants real touches).
    public static class Input
    {
        static bool simHeld, held, wasHeld;
        static Vector2 simPos;
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; private set; }
        public static void SimulateMouse(bool held, Vector2 position) { simHeld = held; simPos = position; }
        /// <summary>
        /// Only button 0 is simulated; any other button always reads false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetMouseButton(int button) => button == 0 && held;
        internal static void NewFrame() { wasHeld = held; held = simHeld; mousePosition = simPos; }
        internal static void Reset() { simHeld = held = wasHeld = false; simPos = Vector2.zero; mousePosition = Vector3.zero; touches = new Touch[0]; }
    }

    // Kept in persistentDataPath/prefs.txt, one "key=type:value" a line (i int, s string), written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static Dictionary<string, string> D { get { if (data == null) Load(); return data; } }

        internal static void Load()
        {
            data = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int i = line.IndexOf('=');
                if (i > 0) data[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, D.Select(p => p.Key + "=" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, char type, string value) { D[key] = type + ":" + value; Save(); }
        static string Get(string key, char type) => D.TryGetValue(key, out var v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
        public static void DeleteAll() { D.Clear(); Save(); }
    }

    // Writes a blank 1x1 PNG at the end of the frame.
    public static class ScreenCapture
    {
        internal static readonly List<string> pending = new List<string>();
        static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        public static void CaptureScreenshot(string filename) => pending.Add(Path.Combine(Application.persistentDataPath, filename));
        internal static void Flush()
        {
            foreach (var f in pending) { Directory.CreateDirectory(Path.GetDirectoryName(f)); File.WriteAllBytes(f, png); }
            pending.Clear();
        }
    }
}
