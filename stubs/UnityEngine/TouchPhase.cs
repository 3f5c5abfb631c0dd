// Stand-in for UnityEngine.TouchPhase (Unity engine): the stage of a finger touch.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0
    }
}
