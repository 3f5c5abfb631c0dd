// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an Animator's state machine; here its clips, each the state of its name.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
