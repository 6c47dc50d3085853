// Stand-in for the engine (UnityEngine): Input with KeyCode, Touch and TouchPhase. The host sets what is held;
// the engine compares with the previous frame at the start of each frame. Plain replacement so the game's
// scripts run here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();
        static readonly bool[] s_Buttons = new bool[3], s_ButtonsNow = new bool[3], s_ButtonsBefore = new bool[3];
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        // Host-facing setters; they show from the next frame on.
        public static void SetKey(KeyCode a_Key, bool a_Held) { if (a_Held) s_Held.Add(a_Key); else s_Held.Remove(a_Key); }
        public static void SetMouseButton(int a_Button, bool a_Held) { s_Buttons[a_Button] = a_Held; }
        public static void SetMousePosition(Vector3 a_Pos) { mousePosition = a_Pos; }
        public static void SetTouches(params Touch[] a_Touches) { s_Touches = a_Touches; }
        public static void SetAxis(string a_Name, float a_Value) { s_Axes[a_Name] = a_Value; }

        internal static void NextFrame()
        {
            HashSet<KeyCode> t = s_Before;
            s_Before = s_Now;
            s_Now = t;
            s_Now.Clear();
            s_Now.UnionWith(s_Held);
            s_ButtonsNow.CopyTo(s_ButtonsBefore, 0);
            s_Buttons.CopyTo(s_ButtonsNow, 0);
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Now.Clear(); s_Before.Clear(); s_Axes.Clear();
            for (int i = 0; i < 3; i++) s_Buttons[i] = s_ButtonsNow[i] = s_ButtonsBefore[i] = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            simulateMouseWithTouches = true;
        }

        /// <summary>
        /// KeyCode.Mouse0 to Mouse2 are true here only when the host sets them with SetKey;
        /// SetMouseButton never feeds them, while in Unity these key codes follow the mouse
        /// buttons.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }

        public static bool GetMouseButton(int button) { return s_ButtonsNow[button]; }
        public static bool GetMouseButtonDown(int button) { return s_ButtonsNow[button] && !s_ButtonsBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_ButtonsNow[button] && s_ButtonsBefore[button]; }

        // Keys and mouse buttons.
        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in s_Now) if (!s_Before.Contains(k)) return true;
                return GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2);
            }
        }

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only stored; touches set by the host never move mousePosition or press a mouse button
        /// here, while Unity turns touches into mouse input when this is true.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        // As the host set it (e.g. "Mouse ScrollWheel"); 0 when never set.
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; private set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
