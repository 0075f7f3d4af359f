// Stand-in for Unity's KeyCode (engine not available here).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }
}
