// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset; blank, nothing is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
