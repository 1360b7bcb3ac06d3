// Stand-in for UnityEngine.Debug: each log call prints one line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception)
        {
            // Prints only the first stack line; Unity logs the whole trace.
            string at = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + at);
        }
    }
}
