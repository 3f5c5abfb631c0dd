// Stand-in for UnityEngine.YieldInstruction (Unity engine): base of the things a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
