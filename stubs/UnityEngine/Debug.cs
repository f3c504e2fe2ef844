// Stand-in for UnityEngine.Debug (engine host, not rebuilt): see README.md.
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        /// <summary>
        /// Always false, unlike Unity, where it is true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogError(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogError(object message, Object context)
        {
            Console.WriteLine(Text(message));
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        public static void Break() { }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
