// Stand-in for Unity's Application (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        /// <summary>Raised by Quit, after OnApplicationQuit is sent and before the prefs are saved.</summary>
        public static event Action quitting;

        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Program"; } }
        public static string companyName { get { return "CalriRio"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The UNITY_PERSISTENT_DATA_PATH folder when set, else a per-user folder; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", companyName, productName);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.RunMessage(Engine.Message.OnApplicationQuit);
            Action handler = quitting;
            if (null != handler)
            {
                handler();
            }
            PlayerPrefs.Save();
        }

        /// <summary>Nothing is drawn, so the screenshot is a blank PNG of the screen's size; a relative name is written under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width * scale, Screen.height * scale).EncodeToPNG());
        }
    }
}
