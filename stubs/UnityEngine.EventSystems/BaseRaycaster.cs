// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity engine): base of the components that find what the pointer hits.
namespace UnityEngine.EventSystems
{
    public class BaseRaycaster : UIBehaviour
    {
    }
}
