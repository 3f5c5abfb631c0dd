// Stand-in for UnityEngine.StaticBatchingUtility (Unity engine): mesh batching; rendering is no-op.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
