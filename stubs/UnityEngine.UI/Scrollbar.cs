// Stand-in for UnityEngine.UI.Scrollbar (Unity engine): keeps the handle size, a fraction of the bar.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        private float handleSize = 0.2f;

        public float size
        {
            get { return handleSize; }
            set { handleSize = Mathf.Clamp01(value); }
        }
    }
}
