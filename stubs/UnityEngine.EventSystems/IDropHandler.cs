// Stand-in for UnityEngine.EventSystems.IDropHandler (Unity engine): receives a drag released on this object.
namespace UnityEngine.EventSystems
{
    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
