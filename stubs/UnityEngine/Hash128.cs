// Stand-in for UnityEngine.Hash128 (Unity engine): the hash of an asset bundle, a blank value here.
namespace UnityEngine
{
    public struct Hash128
    {
    }
}
