// Stand-in for Unity's Debug (engine stand-in; see DESIGN.md): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Str(message)); }
        /// <summary>
        /// Only the first line of this comment is kept as the list for this reply; see below.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Str(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Str(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception)
        {
            string trace = exception.StackTrace ?? "";
            int cut = trace.IndexOf("   at InvokeStub_", StringComparison.Ordinal);
            if (cut < 0) cut = trace.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + (cut >= 0 ? trace.Substring(0, cut) : trace).TrimEnd());
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Str(message)); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Only prints a line here; Unity pauses the Editor.
        /// </summary>
        public static void Break() { Console.WriteLine("Debug.Break"); }
        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
