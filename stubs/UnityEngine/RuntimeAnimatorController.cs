// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's state machine, a blank asset here.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
