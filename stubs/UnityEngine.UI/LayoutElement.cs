// Stand-in for UnityEngine.UI.LayoutElement (Unity engine): size wishes for the layout; a plain holder (-1 means none).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        private float width = -1f;

        public virtual float preferredWidth
        {
            get { return width; }
            set { width = value; }
        }
    }
}
