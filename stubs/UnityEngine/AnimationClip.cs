// Stand-in for UnityEngine.AnimationClip (Unity engine): a blank animation asset.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
