// Stand-in for UnityEngine.Application: the running player's paths, platform and level loading, as folders of this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class Application
    {
        static string s_foundDataPath;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                    return RuntimePlatform.WindowsPlayer;
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // The machine is taken to be on a local network.
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string dataPath
        {
            get
            {
                string fromEnvironment = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
                if (!string.IsNullOrEmpty(fromEnvironment))
                    return Path.GetFullPath(fromEnvironment);
                if (s_foundDataPath == null)
                    s_foundDataPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                return s_foundDataPath;
            }
        }

        static string FindAssets(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        /// <summary>
        /// Unlike Unity, which gives a per-user folder, this stub takes the UNITY_PERSISTENT_PATH
        /// variable or a PersistentData folder beside the program, and it creates that folder on
        /// every read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity closes the player here; this stub only sets PlayerLoop.quitRequested.
        /// </summary>
        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }

        /// <summary>
        /// Unlike Unity, which opens the address in the system's browser, this stub ignores the
        /// address.
        /// </summary>
        public static void OpenURL(string url)
        {
        }

        public static void LoadLevel(string name)
        {
            PlayerLoop.QueueSceneLoad(name, false);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return PlayerLoop.QueueSceneLoad(levelName, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            PlayerLoop.QueueSceneLoad(name, true);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return PlayerLoop.QueueSceneLoad(levelName, true);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
