// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (Unity engine): receives the pointer leaving.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
