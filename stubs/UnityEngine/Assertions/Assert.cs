// Stand-in for Unity's UnityEngine.Assertions.Assert (engine not available here).
namespace UnityEngine.Assertions
{
    /// <summary>The game only names this namespace (using) and calls none of its checks.</summary>
    public static class Assert
    {
    }
}
