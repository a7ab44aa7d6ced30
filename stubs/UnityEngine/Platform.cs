// Stand-in for the engine's platform services (UnityEngine): time, input, screen, application,
// saved preferences, random numbers and the log. The host (Host.cs) drives and sets them.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 960;
        public static int height { get; internal set; } = 640;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        public static void Quit() { Host.quitRequested = true; }
        public static void OpenURL(string url) { Host.Output("OpenURL " + url); }
    }

    /// <summary>Kept in a file whose path the host sets, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
        }

        public static string GetString(string key) => values.TryGetValue(key, out var v) ? v : "";
        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static int seed { set => generator = new System.Random(value); }
        public static float value => (float)generator.NextDouble();
        /// <summary>
        /// NextDouble stays below 1, so max is never returned; Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Output(message?.ToString());
        public static void LogWarning(object message) => Host.Output(message?.ToString());
    }
}
