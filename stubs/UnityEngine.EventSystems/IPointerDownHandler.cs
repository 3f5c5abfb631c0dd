// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (Unity engine): receives a pointer press.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
