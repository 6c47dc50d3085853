// Stand-in for the engine (UnityEngine): Application, Screen, Resolution, QualitySettings, Time, Debug, WWW and
// LayerMask. Plain replacement so the game's scripts run here.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_LoadedLevelName = "";

        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static int targetFrameRate { get; set; } = -1;

        // Loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            if (Engine.SceneIndex(name) < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(name);
        }
        public static void LoadLevel(int index)
        {
            string name = Engine.SceneName(index);
            if (name == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(name);
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneIndex(levelName) >= 0; }

        public static void Quit() { Engine.Quit(); }

        public static string persistentDataPath
        {
            get
            {
                // Uses GAME_DATA_DIR when it is set, else the local application data folder plus
                // /SnakeGridGame; Unity reads no environment variable and returns its own
                // per-platform folder.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir)
                    ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/SnakeGridGame" : dir;
            }
        }
        public static string streamingAssetsPath { get { return AppContext.BaseDirectory + "StreamingAssets"; } }

        internal static void Reset()
        {
            s_LoadedLevelName = "";
            targetFrameRate = -1;
            QualitySettings.s_Level = 0;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed list in this stub; Unity asks the display for its modes.
        /// </summary>
        static readonly int[,] s_Sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;

        // The sizes the display offers, smallest first.
        public static Resolution[] resolutions
        {
            get
            {
                Resolution[] all = new Resolution[s_Sizes.GetLength(0)];
                for (int i = 0; i < all.Length; i++) all[i] = new Resolution { width = s_Sizes[i, 0], height = s_Sizes[i, 1] };
                return all;
            }
        }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { SetResolution(1280, 720, true); }
    }

    public static class QualitySettings
    {
        internal static int s_Level;
        public static int GetQualityLevel() { return s_Level; }
        /// <summary>
        /// applyExpensiveChanges is ignored here, and the index is stored as given.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_Level = index; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get { return (float)Engine.s_Time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = 1f / 60f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        // Raised on each log: message, stack trace, type (0 log, 1 warning, 2 error).
        public static event Action<string, string, int> Logged;

        public static void Log(object message) { Write(message, 0, Environment.StackTrace); }
        public static void LogWarning(object message) { Write(message, 1, Environment.StackTrace); }
        public static void LogError(object message) { Write(message, 2, Environment.StackTrace); }
        internal static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, 2, e.StackTrace); }

        // Errors also go to standard error so that they are never lost.
        static void Write(object message, int type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == 2) Console.Error.WriteLine(text);
            Action<string, string, int> logged = Logged;
            if (logged != null) logged(text, stackTrace, type);
        }
    }

    // Reads a local file at once.
    public class WWW : IDisposable
    {
        /// <summary>
        /// Reads the file synchronously in the constructor, so isDone is always true; Unity's WWW
        /// downloads in the background and fetches http URLs, which this stub treats as a file
        /// path.
        /// </summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else
            {
                bytes = new byte[0];
                error = "Couldn't open file " + path;
            }
        }

        public bool isDone { get { return true; } }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        // Lets go of the downloaded bytes.
        public void Dispose() { bytes = null; }
    }

    public struct LayerMask
    {
        // The engine's built-in layers and the game's own.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Perspective" };

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName); }
    }
}
