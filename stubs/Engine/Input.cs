// Plain stand-in for the engine that lets the scripts run, written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keyboard input: a key pressed with PressKey (stand-in only) is down during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        public static void PressKey(KeyCode key) => _pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void BeginFrame()
        {
            _down.UnionWith(_pressed);
            _pressed.Clear();
        }

        internal static void EndFrame() => _down.Clear();

        internal static void Reset()
        {
            _pressed.Clear();
            _down.Clear();
        }
    }

    /// <summary>Keys, with the engine's numbers.</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
