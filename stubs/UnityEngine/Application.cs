// Plain stand-in for the Unity engine (renders nothing): Application and Screen. Settings come from the
// environment, read at each access so tests can change them:
//   UNITY_PERSISTENT_DATA_PATH   Application.persistentDataPath (default ~/.unity-stand-in, created)
//   UNITY_SYSTEM_LANGUAGE        a SystemLanguage name (default English)
//   UNITY_INTERNET_REACHABILITY  NotReachable (default) | ReachableViaCarrierDataNetwork | ReachableViaLocalAreaNetwork
//   UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT   Screen size (default 1920 x 1080) until Screen.SetResolution
// The stand-in plays an Android device: Application.platform is Android.
// Host-facing: Application.LastOpenedUrl (what OpenURL was given last).
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>Host-facing: the last URL given to OpenURL, or null.</summary>
        public static string LastOpenedUrl { get; private set; }

        internal static void Reset() { LastOpenedUrl = null; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-stand-in");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
                if (string.IsNullOrEmpty(v)) return SystemLanguage.English;
                SystemLanguage lang;
                return Enum.TryParse(v, true, out lang) && Enum.IsDefined(typeof(SystemLanguage), lang) ? lang : SystemLanguage.Unknown;
            }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY");
                NetworkReachability r;
                return !string.IsNullOrEmpty(v) && Enum.TryParse(v, true, out r) && Enum.IsDefined(typeof(NetworkReachability), r)
                    ? r : NetworkReachability.NotReachable;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            LastOpenedUrl = url;
        }
    }

    public static class Screen
    {
        static int s_Width, s_Height;

        internal static void Reset() { s_Width = s_Height = 0; sleepTimeout = SleepTimeout.SystemSetting; }

        static int Env(string name, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
        }

        public static int width { get { return s_Width > 0 ? s_Width : Env("UNITY_SCREEN_WIDTH", 1920); } }
        public static int height { get { return s_Height > 0 ? s_Height : Env("UNITY_SCREEN_HEIGHT", 1080); } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
