// Stand-in for UnityEngine.Touch (Unity engine): one finger on the screen, as the host reports it.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
