// Stand-in for the Unity engine's Application, Screen, SystemInfo, Time and Debug (not the real engine): platform, reachability, screen height and memory size a run can set, a simulated clock, console logging.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        static Application()
        {
            Reset();
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.height = 1136;
            SystemInfo.systemMemorySize = 4096;
        }

        public static RuntimePlatform platform { get; set; }
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static string identifier { get { return "com.example.match3"; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        // Asks the host to stop: OnApplicationQuit is delivered (once) and PlayerPrefs saved.
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get; set; }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get; set; }
        public static int graphicsShaderLevel { get { return 50; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
    }

    // The simulated clock: every frame lasts exactly Engine.FrameTime.
    public static class Time
    {
        public static float realtimeSinceStartup { get { return (float)Engine.Clock; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    public static class Debug
    {
        // Silences Log and LogWarning; errors always print.
        public static bool Enabled = true;

        public static void Log(object message)
        {
            if (Enabled)
            {
                Console.WriteLine(message);
            }
        }

        public static void LogWarning(object message)
        {
            if (Enabled)
            {
                Console.WriteLine("Warning: " + message);
            }
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
