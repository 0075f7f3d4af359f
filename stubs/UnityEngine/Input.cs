// Stand-in for Unity's Input (engine not available here): no device; tests feed the mouse position and keys.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is pressed or touched unless a caller feeds it. A fed mouse position stays until changed;
    /// a key release set between frames is seen as up during the next frame only, as Unity reports it.
    /// </summary>
    public static class Input
    {
        static readonly Touch[] s_Touches = new Touch[0];
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKeyUp(KeyCode key) { int f; return s_UpFrame.TryGetValue(key, out f) && f == Time.frameCount; }

        /// <summary>Test feed: the mouse position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>Test feed: press or release (up next frame) a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed == s_Held.Contains(key))
            {
                return;
            }
            if (pressed)
            {
                s_Held.Add(key);
            }
            else
            {
                s_Held.Remove(key);
                s_UpFrame[key] = Time.frameCount + 1;
            }
        }
    }
}
