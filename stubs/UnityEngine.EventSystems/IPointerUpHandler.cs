// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (Unity engine): receives a pointer release.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
