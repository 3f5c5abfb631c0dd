// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): a scroll view; keeps content and scroll position, a move fires onValueChanged; content moved below its start comes back.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        // Normalized position: (0, 1) is the top left, where a new view starts.
        private Vector2 position = new Vector2(0f, 1f);
        private float elastic = 0.1f;
        private ScrollRectEvent changed = new ScrollRectEvent();

        public RectTransform content { get; set; }

        public float elasticity
        {
            get { return elastic; }
            set { elastic = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        // Content pulled down past its top leaves the view empty above it: the view moves it back to the top and tells of the move.
        private void LateUpdate()
        {
            if (content == null || content.localPosition.y >= 0f)
            {
                return;
            }

            content.localPosition = new Vector3(content.localPosition.x, 0f, content.localPosition.z);
            changed.Invoke(position);
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set
            {
                float next = Mathf.Clamp01(value);
                if (next == position.y)
                {
                    return;
                }

                position = new Vector2(position.x, next);
                changed.Invoke(position);
            }
        }
    }
}
