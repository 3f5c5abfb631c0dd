// Stand-in for UnityEngine.UI.Slider (Unity engine): a value between minValue and maxValue; a change fires onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;
        private float min;
        private float max = 1f;
        private SliderEvent changed = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public SliderEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public virtual float value
        {
            get { return current; }
            set
            {
                // Unity's slider also rounds when wholeNumbers is set and moves its fill and
                // handle; this stub does neither.
                float next = Mathf.Clamp(value, min, max);
                if (next == current)
                {
                    return;
                }

                current = next;
                changed.Invoke(current);
            }
        }
    }
}
