// Stand-in for the Unity engine: Application, PlayerPrefs, Debug, Time, Input, Screen, Cursor,
// GUI and AudioSettings, as Unity documents them. The window, the clock and the input are set by
// the host (Host.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static bool isLoadingLevel { get; internal set; }

        // The load happens at the end of the current frame.
        public static void LoadLevel(int index) => Host.RequestLoad(index);
        public static void LoadLevel(string name) => Host.RequestLoad(Host.Scenes.FindIndex(s => s.Name == name));

        // No browser here: the URL is recorded (Host.OpenedURLs) and printed.
        public static void OpenURL(string url)
        {
            Host.OpenedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in a plain file of key=value lines; FilePath points it at another file.
    public static class PlayerPrefs
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "boy-and-pet", "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        public static string FilePath { get { return path; } set { path = value; values = null; } }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values().TryGetValue(key, out int value) ? value : defaultValue;

        /// <summary>
        /// Each call rewrites the whole file at once, whereas Unity's PlayerPrefs keeps changes in
        /// memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(path, lines);
        }

        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int split = line.LastIndexOf('=');
                    if (split > 0 && int.TryParse(line.Substring(split + 1), out int value)) values[line.Substring(0, split)] = value;
                }
            return values;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Host.LogError(message?.ToString());
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Host.now;
    }

    public static class AudioSettings
    {
        public static double dspTime => Host.now;
    }

    /// <summary>
    /// Only these keys exist here, and their numeric values differ from Unity's KeyCode, where
    /// Alpha0 is 48 and A is 97.
    /// </summary>
    public enum KeyCode
    {
        None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    // What the host set for this frame: the mouse, a left-button release, keys pressed.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseUp, mouseKnown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only the left button (0) can report a release; other buttons always give false, unlike
        /// in Unity.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void EndFrame() { keysDown.Clear(); mouseUp = false; }
        internal static void Clear() { EndFrame(); mouseKnown = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        /// <summary>
        /// fullscreen and preferredRefreshRate are ignored; only the size is stored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) =>
            Host.Drawn.Add(new KeyValuePair<Rect, Texture>(position, image));
    }
}
