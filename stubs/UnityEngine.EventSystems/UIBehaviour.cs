// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine): base of the UI components, with overridable script messages.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
