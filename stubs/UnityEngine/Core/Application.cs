// Stand-in for Unity's Application (engine not available here).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The running player: data folders under $GAME_DATA_PATH (default: the system temp folder's
    /// game-data), the platform and language of this machine, level loading and the log callback.
    /// </summary>
    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message of Debug.Log*, as Unity's log callback.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        /// <summary>The folder for the game's data: $GAME_DATA_PATH, or the system temp folder's game-data.</summary>
        internal static string dataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Path.GetTempPath(), "game-data");
                }
                return root;
            }
        }

        public static string persistentDataPath
        {
            get { return EnsureFolder(Path.Combine(dataRoot, "persistent")); }
        }

        public static string temporaryCachePath
        {
            get { return EnsureFolder(Path.Combine(dataRoot, "cache")); }
        }

        private static string EnsureFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The desktop player of this operating system.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>The language of the user's culture (English when none is set).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh":
                        return SystemLanguage.Chinese;
                    case "ja":
                        return SystemLanguage.Japanese;
                    case "ko":
                        return SystemLanguage.Korean;
                    case "ru":
                        return SystemLanguage.Russian;
                    case "en":
                    case "iv":
                        return SystemLanguage.English;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Loads the level at the end of the frame: the scene's objects are destroyed, the level becomes active.</summary>
        public static void LoadLevel(string name)
        {
            SceneManager.LoadAtEndOfFrame(name);
        }

        /// <summary>True from LoadLevel until the load has completed at the end of the frame.</summary>
        public static bool isLoadingLevel
        {
            get { return SceneManager.isLoading; }
        }

        /// <summary>There is no browser here; the request is written to the log.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
