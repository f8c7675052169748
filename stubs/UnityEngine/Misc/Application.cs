// Stand-in for Unity's UnityEngine.Application (engine not rebuilt): a desktop player; Quit raises an event the host ends on.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        private static string s_DataPath;

        public static bool isMobilePlatform { get { return false; } }

        /// <summary>LinuxPlayer unless the host sets another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>Settable by the host; a local network by default.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Settable by the host (where PlayerPrefs are kept); by default a folder under the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get { return s_DataPath ?? (s_DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data")); }
            set { s_DataPath = value; }
        }

        /// <summary>Raised by Quit: the host ends on it.</summary>
        public static event Action quitting;

        /// <summary>Stand-in: true once Quit was called (until the next Engine.Reset).</summary>
        public static bool isQuitRequested { get; private set; }

        static Application()
        {
            Engine.OnReset += () => { isQuitRequested = false; };
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitRequested = true;
            Action handler = quitting;
            if (handler != null) handler();
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug log, as in Unity.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }
}
