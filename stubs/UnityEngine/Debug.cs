// Plain stand-in for the Unity engine (renders nothing): the console log. Messages go to stderr
// (environment UNITY_LOG=0 silences them); exceptions are also kept for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Host-facing: every exception logged by Debug.LogException (messages and coroutines that threw) since the last EngineHost.Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void ClearLogs() { lock (Exceptions) Exceptions.Clear(); }

        static void Write(string kind, string text)
        {
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "0") return;
            Console.Error.WriteLine(kind + text);
        }

        public static void Log(object message) { Write("", message == null ? "Null" : message.ToString()); }

        public static void LogWarning(object message) { Write("Warning: ", message == null ? "Null" : message.ToString()); }

        public static void LogError(object message) { Write("Error: ", message == null ? "Null" : message.ToString()); }

        public static void LogException(Exception exception)
        {
            lock (Exceptions) Exceptions.Add(exception);
            Write("Exception: ", exception.ToString());
        }
    }
}
