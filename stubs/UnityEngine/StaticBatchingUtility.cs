// Stand-in for Unity's StaticBatchingUtility (engine not available here): nothing is drawn, so nothing to batch.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
