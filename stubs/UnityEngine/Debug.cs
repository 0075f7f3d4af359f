// Stand-in for Unity's Debug log (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Writes to Console.Out with a level prefix and keeps every line in <see cref="logLines"/> for the host and tests.</summary>
    public static class Debug
    {
        public static readonly List<string> logLines = new List<string>();
        public static event Action<LogType, string> logged;

        static void Write(LogType type, object message)
        {
            string text = null == message ? "Null" : message.ToString();
            string line = "[" + type + "] " + text;
            lock (logLines)
            {
                logLines.Add(line);
            }
            Console.Out.WriteLine(line);
            Action<LogType, string> handler = logged;
            if (null != handler)
            {
                handler(type, text);
            }
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        /// <summary>
        /// DrawRay draws nothing in this stub. Unity draws the ray as a line in the Scene view for
        /// the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
