// Stand-in for Unity's Input and KeyCode (engine not available here)
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<int> now = new HashSet<int>(), before = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetKey(KeyCode key, bool down) { if (down) now.Add((int)key); else now.Remove((int)key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool GetKey(KeyCode key) { return now.Contains((int)key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains((int)key) && !before.Contains((int)key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains((int)key) && before.Contains((int)key); }

        internal static void EndFrame() { before.Clear(); before.UnionWith(now); }
        internal static void Reset() { now.Clear(); before.Clear(); mousePosition = Vector3.zero; }
    }
}
