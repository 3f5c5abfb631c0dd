// Stand-in for UnityEngine.UI.Shadow (Unity engine): a drop shadow effect; keeps its colour, drawing is a no-op.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        private Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return shadowColor; }
            set { shadowColor = value; }
        }
    }
}
