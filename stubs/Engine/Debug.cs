// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;

namespace UnityEngine
{
    /// <summary>Logging: one line to the console per message.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }
}
