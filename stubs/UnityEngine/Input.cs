// Stand-in for Unity's Input (engine not available here): no device; tests feed the mouse position.
namespace UnityEngine
{
    /// <summary>
    /// Nothing is pressed or touched. A fed mouse position stays until changed.
    /// </summary>
    public static class Input
    {
        static readonly Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKeyUp(KeyCode key) { return false; }

        /// <summary>Test feed: the mouse position in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
    }
}
