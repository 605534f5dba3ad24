// Stand-in for the Unity engine's Input: state holders that a test or the host sets in the player's
// place. Key presses and releases last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, LeftShift = 304 }

    public static class Input
    {
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Axes.Clear();
        }
    }
}
