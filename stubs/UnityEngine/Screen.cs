// Stand-in for Unity's Screen (engine not available here): a fixed landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
