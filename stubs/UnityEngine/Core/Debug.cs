// Plain stand-in for the Unity engine: Debug, printing log lines to the headless player's output.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message)
        {
            HeadlessPlayer.WriteLine("log: " + message);
        }

        public static void LogWarning(object message)
        {
            HeadlessPlayer.WriteLine("warning: " + message);
        }

        public static void LogError(object message)
        {
            HeadlessPlayer.WriteLine("error: " + message);
        }

        public static void LogException(Exception exception)
        {
            HeadlessPlayer.WriteLine("error: " + exception);
        }
    }
}
