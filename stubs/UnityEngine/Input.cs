// Stand-in for UnityEngine.Input (the legacy input manager): answers from the keys, buttons and axes that the host's commands set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        // The default input manager's keyboard axes: positive keys, then negative keys.
        private static readonly Dictionary<string, string[]> virtualAxes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Horizontal", new[] { "RightArrow", "D", "LeftArrow", "A" } },
            { "Vertical", new[] { "UpArrow", "W", "DownArrow", "S" } },
        };
        private static bool AnyHeld(string[] keys, int first) { return held.Contains(keys[first]) || held.Contains(keys[first + 1]); }

        // ---- set by the host ----
        public static void Press(string name) { if (held.Add(name)) down.Add(name); }
        public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); }

        // ---- read by the game ----
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
        /// <summary>
        /// Names match whatever the host pressed, ignoring case; Unity accepts only its own key
        /// names and throws for unknown ones.
        /// </summary>
        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }
        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name)
        {
            return down.Contains(name) || virtualAxes.TryGetValue(name, out string[] keys) && Array.Exists(keys, k => down.Contains(k));
        }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            // Keys give exactly -1, 0 or 1 at once; Unity's GetAxis eases toward these values
            // using the axis's sensitivity and gravity.
            return virtualAxes.TryGetValue(name, out string[] keys) ? (AnyHeld(keys, 0) ? 1f : 0f) - (AnyHeld(keys, 2) ? 1f : 0f) : 0f;
        }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, GetAxis("Mouse ScrollWheel")); } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }
}
