// Plain stand-in for the Unity engine: Debug, printing log lines to the headless player's output.
using System;
using System.Text;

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
            StringBuilder sb = new StringBuilder("error: ");
            // Unlike Unity, which logs the whole exception, this stub drops stack lines from
            // reflection and from its own Messages and Loop classes, and writes the rest after an
            // "error: " prefix.
            foreach (string line in exception.ToString().Split('\n'))
            {
                if (!line.Contains(" System.Reflection.") && !line.Contains(" UnityEngine.Messages.") && !line.Contains(" UnityEngine.Loop."))
                {
                    sb.Append(sb.Length > 7 ? "\n" : "").Append(line.TrimEnd('\r'));
                }
            }
            HeadlessPlayer.WriteLine(sb.ToString());
        }
    }
}
