// Stand-in for UnityEngine.AnimationEvent (Unity engine): a function an animation clip calls on its object at a time of the clip.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }
}
