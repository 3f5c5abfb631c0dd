// Stand-in for UnityEngine.WaitForEndOfFrame (Unity engine): a coroutine wait until the end of the current frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
