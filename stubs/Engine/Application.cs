// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;

namespace UnityEngine
{
    /// <summary>The player application: Quit raises quitting and stops EngineLoop.Run.</summary>
    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
            quitting?.Invoke();
        }

        internal static void Reset() => quitting = null;
    }

    /// <summary>The mouse cursor.</summary>
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
