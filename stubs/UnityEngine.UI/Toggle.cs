// Stand-in for UnityEngine.UI.Toggle (Unity engine): an on/off control; a change of isOn fires onValueChanged, a group keeps one on.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;
        private ToggleGroup toggleGroup;
        private ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }

                on = value;
                if (on && toggleGroup != null)
                {
                    toggleGroup.TurnOffOthers(this);
                }

                changed.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.Unregister(this);
                }

                toggleGroup = value;
                if (toggleGroup != null)
                {
                    toggleGroup.Register(this);
                    if (on)
                    {
                        toggleGroup.TurnOffOthers(this);
                    }
                }
            }
        }

        // In a group, clicking the toggle that is on leaves it on.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored; Unity's toggle reacts only to the left mouse button.
            if (!Usable())
            {
                return;
            }

            // Every group here keeps its on toggle on, while Unity's turns it off when the group's
            // allowSwitchOff is set.
            if (on && toggleGroup != null)
            {
                return;
            }

            isOn = !on;
        }
    }
}
