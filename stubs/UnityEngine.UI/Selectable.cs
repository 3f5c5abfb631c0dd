// Stand-in for UnityEngine.UI.Selectable (Unity engine): base of the controls the player can use.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool canInteract = true;
        private Image targetImage;

        public bool interactable
        {
            get { return canInteract; }
            set { canInteract = value; }
        }

        // The control's own graphic: the Image on its object unless another was set.
        public Image image
        {
            get
            {
                if (targetImage == null && gameObject != null)
                {
                    targetImage = GetComponent<Image>();
                }

                return targetImage;
            }
            set { targetImage = value; }
        }

        internal bool Usable()
        {
            return isActiveAndEnabled && canInteract;
        }
    }
}
