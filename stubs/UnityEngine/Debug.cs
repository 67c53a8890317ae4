// Plain stand-in for the Unity engine (renders nothing): the console log. Messages go to stderr
// (environment UNITY_LOG=0 silences them); errors and exceptions are also kept for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Host-facing: every error and exception text logged since the last EngineHost.Reset (or Clear).</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Host-facing: every exception logged by Debug.LogException (messages and coroutines that threw).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Host-facing: every warning text logged.</summary>
        public static readonly List<string> Warnings = new List<string>();

        public static void ClearLogs() { lock (Errors) { Errors.Clear(); Exceptions.Clear(); Warnings.Clear(); } }

        static void Write(string kind, string text)
        {
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "0") return;
            Console.Error.WriteLine(kind + text);
        }

        public static void Log(object message) { Write("", message == null ? "Null" : message.ToString()); }

        public static void LogWarning(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Errors) Warnings.Add(text);
            Write("Warning: ", text);
        }

        public static void LogError(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Errors) Errors.Add(text);
            Write("Error: ", text);
        }

        public static void LogException(Exception exception)
        {
            lock (Errors) { Exceptions.Add(exception); Errors.Add(exception.GetType().Name + ": " + exception.Message); }
            Write("Exception: ", exception.ToString());
        }
    }
}
