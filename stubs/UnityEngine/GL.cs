// Stand-in for Unity's GL immediate drawing (engine not available here): nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        static int s_Mode = -1;
        static UnityEngine.Color s_Color = UnityEngine.Color.white;

        public static void Begin(int mode) { s_Mode = mode; }
        public static void End() { s_Mode = -1; }
        public static void Color(UnityEngine.Color c) { s_Color = c; }
        public static void Vertex3(float x, float y, float z) { }
        public static void Clear(bool clearDepth, bool clearColor, UnityEngine.Color backgroundColor) { }
        public static void Flush() { }
    }
}
