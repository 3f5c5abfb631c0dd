// Stand-in for UnityEngine.EventSystems.AbstractEventData (Unity engine): root of the event data classes.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }
}
