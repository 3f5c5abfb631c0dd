// Stand-in for UnityEngine.AnimationEvent (Unity engine): a function an animation clip calls on its object at a time of the clip, with its int or string argument.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
    }
}
