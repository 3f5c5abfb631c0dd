// Stand-in for UnityEngine.Application (Unity engine): folders from one setting (GAME_DATA_DIR, else the nearest "data" folder up from the current one), scene loads, desktop editor platform.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataDir;

        // The data folder: env var GAME_DATA_DIR, else the first folder named "data" found walking up from the current directory.
        internal static string DataDir
        {
            get
            {
                if (dataDir != null) return dataDir;
                string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (!string.IsNullOrEmpty(env)) return dataDir = Path.GetFullPath(env);
                for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "data");
                    if (Directory.Exists(candidate)) return dataDir = candidate;
                }
                return dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
            }
        }

        internal static void ResetPaths() { dataDir = null; }

        static string Slashed(string path) { return path.Replace('\\', '/'); }

        public static string dataPath { get { return Slashed(DataDir); } }
        public static string streamingAssetsPath { get { return Slashed(Path.Combine(DataDir, "StreamingAssets")); } }
        public static string persistentDataPath
        {
            get
            {
                string p = Path.Combine(DataDir, "Persistent");
                Directory.CreateDirectory(p);
                return Slashed(p);
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static string version { get; set; } = "1.0.0";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) { EngineHost.LoadScene(name); }

        public static void Quit() { EngineHost.Quit(); }
        public static void OpenURL(string url) { }
        public static void CaptureScreenshot(string filename) { }
    }
}
