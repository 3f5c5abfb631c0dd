// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (Unity engine): marks a receiver of pointer events.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
