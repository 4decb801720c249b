// Stand-in for Unity's Input (no engine here): keys and axes fed by Engine.HoldKey from the start or a test; no touches.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist, numbered from zero, so their int values differ from Unity's
        /// KeyCode values, where for example Space is 32.
        /// </summary>
        None, Space, Escape, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, A, D, E, P, Q, R, S, T, W, X, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Touch[] touches = new Touch[0];

        internal static void Hold(KeyCode key, float seconds) => held[key] = Time.unscaledTime + seconds;
        internal static void Clear() { held.Clear(); now.Clear(); before.Clear(); }

        // Called once per frame: a key counts as down while its hold lasts.
        internal static void Advance()
        {
            before = now;
            now = new HashSet<KeyCode>(held.Where(h => h.Value > Time.unscaledTime - Engine.FrameTime / 2).Select(h => h.Key));
            foreach (var k in held.Keys.Except(now).ToList()) held.Remove(k);
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        /// <summary>
        /// Axis names other than these two give 0 here, while Unity throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Horizontal" ? Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A)
            : axis == "Vertical" ? Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S) : 0;
        static float Dir(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
    }
}
