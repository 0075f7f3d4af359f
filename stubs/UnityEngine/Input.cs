// Stand-in for Unity's Input (engine not available here): no device; tests feed touches, mouse and keys.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is pressed or touched unless a caller feeds it. Fed touches and the mouse position stay
    /// until changed; a key press or release set between frames is seen as down/up during the next
    /// frame only, as Unity reports them.
    /// </summary>
    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { int f; return s_DownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_UpFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Test feed: the touches of the coming frames (none clears them).</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        /// <summary>Test feed: the mouse position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>Test feed: press (held, down next frame) or release (up next frame) a key or mouse button.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed == s_Held.Contains(key))
            {
                return;
            }
            if (pressed)
            {
                s_Held.Add(key);
                s_DownFrame[key] = Time.frameCount + 1;
            }
            else
            {
                s_Held.Remove(key);
                s_UpFrame[key] = Time.frameCount + 1;
            }
        }

        /// <summary>Test feed: forget every touch, key and the mouse position.</summary>
        public static void Clear()
        {
            s_Touches.Clear();
            s_Held.Clear();
            s_DownFrame.Clear();
            s_UpFrame.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
