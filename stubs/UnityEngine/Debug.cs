// Stand-in for UnityEngine.Debug (Unity engine): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            // Unlike Unity, a TargetInvocationException is replaced by its inner exception.
            Exception e = exception is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : exception;
            Console.WriteLine("Exception: " + e);
        }
    }
}
