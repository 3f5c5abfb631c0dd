// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine): event data tied to an event system.
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
