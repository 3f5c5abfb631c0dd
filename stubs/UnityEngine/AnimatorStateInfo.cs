// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the state an Animator is in; animation is no-op, so it has no length.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length { get; set; }
    }
}
