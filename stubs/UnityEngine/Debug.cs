// Stand-in for the Unity engine: Debug, writing one line to standard output for each message.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub, while Unity gives false in a release player build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static ILogger unityLogger { get; } = new Logger();
        public static ILogger logger { get { return unityLogger; } }
        static void Write(string level, object message) { Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void Assert(bool condition) { if (!condition) Write("Assert: ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert: ", message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write("Assert: ", string.Format(format, args)); }
        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here, unlike Unity, which shows the line
        /// in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        /// <summary>
        /// Does nothing here, while Unity pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { if (logEnabled) Debug.Log(message); }
        public void Log(LogType logType, object message) { if (logEnabled) Debug.Log(message); }
    }
}
