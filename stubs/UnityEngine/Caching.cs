// Stand-in for UnityEngine.Caching (Unity engine): the downloaded-bundle cache; nothing is cached here.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool CleanCache() { return true; }
    }
}
