// Stand-in for UnityEngine.EventSystems.IScrollHandler (Unity engine): receives a scroll wheel move.
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
