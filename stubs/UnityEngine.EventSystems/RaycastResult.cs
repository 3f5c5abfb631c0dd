// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): what the pointer is over.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public Vector2 screenPosition;
    }
}
