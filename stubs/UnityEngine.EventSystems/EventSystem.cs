// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): the scene's input hub; keeps the selected object.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Nothing in this stub sets the selection, so currentSelectedGameObject always reads null.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private GameObject selected;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }


        protected override void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
