// Stand-in for UnityEngine.UI.Graphic (Unity engine): a drawn UI element; keeps colour and material, drawing is a no-op.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private static Material defaultMaterial;

        private Color graphicColor = Color.white;
        private Material graphicMaterial;
        private bool raycast = true;
        private CanvasRenderer renderer;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        // Unset (or set to null), it reads as the shared default UI material, as in the engine.
        public virtual Material material
        {
            get
            {
                if (graphicMaterial != null)
                {
                    return graphicMaterial;
                }

                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                }

                return defaultMaterial;
            }
            set { graphicMaterial = value; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public bool raycastTarget
        {
            get { return raycast; }
            set { raycast = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (renderer == null)
                {
                    renderer = GetComponent<CanvasRenderer>();
                }

                if (renderer == null)
                {
                    renderer = gameObject.AddComponent<CanvasRenderer>();
                }

                return renderer;
            }
        }

        // Sizing to the art is layout; no-op.
        public virtual void SetNativeSize()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }
}
