// Stand-in for Unity's GL immediate drawing (engine not available here): nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(UnityEngine.Color c) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Clear(bool clearDepth, bool clearColor, UnityEngine.Color backgroundColor) { }
        public static void Flush() { }
    }
}
