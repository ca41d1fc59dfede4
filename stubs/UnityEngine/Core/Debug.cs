// Stand-in for UnityEngine.Debug (Unity engine), plain, for running the game without Unity.
// Each line goes to Stubs.Runner.Log and, when Stubs.Runner.Echo, to the console.
// Warnings and errors are prefixed "Warning: " and "Error: ".
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static void Write(string line)
        {
            Stubs.Runner.Log.Add(line);
            if (Stubs.Runner.Echo)
                Console.WriteLine(line);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Write("Error: " + exception); }
    }
}
