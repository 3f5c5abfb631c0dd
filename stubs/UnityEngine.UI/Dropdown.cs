// Stand-in for UnityEngine.UI.Dropdown (Unity engine): a list of options and the chosen index; a change fires onValueChanged.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> optionList = new List<OptionData>();
        private int chosen;
        private DropdownEvent changed = new DropdownEvent();

        public List<OptionData> options
        {
            get { return optionList; }
            set { optionList = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public int value
        {
            get { return chosen; }
            set
            {
                // With no options this stub stores and reports any value, while Unity, when
                // playing, ignores the set.
                int next = optionList.Count > 0 ? Mathf.Clamp(value, 0, optionList.Count - 1) : value;
                if (next == chosen)
                {
                    return;
                }

                chosen = next;
                changed.Invoke(chosen);
            }
        }
    }
}
