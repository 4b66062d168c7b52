// Stand-in for Unity's Debug and Application: see Object.cs. The log goes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Log("Error: " + string.Format(format, args));
        }

        public static void LogErrorFormat(Object context, string format, params object[] args)
        {
            LogErrorFormat(format, args);
        }
    }

    /// <summary>
    /// The host may set internetReachability to NotReachable to play the device offline.
    /// </summary>
    public static class Application
    {
        public static string productName = "Kitchen Paradise";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }
}
