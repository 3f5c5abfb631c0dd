// Stand-in for UnityEngine.UI.InputField (Unity engine): a text entry; a change of text fires onValueChange, the end of typing onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string content = "";
        private OnChangeEvent changed = new OnChangeEvent();
        private SubmitEvent ended = new SubmitEvent();

        public string text
        {
            get { return content; }
            set
            {
                string next = value ?? "";
                if (next == content)
                {
                    return;
                }

                content = next;
                changed.Invoke(content);
            }
        }

        // The engine's older name of onValueChanged: the same event.
        public OnChangeEvent onValueChange
        {
            get { return changed; }
            set { changed = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return ended; }
            set { ended = value; }
        }
    }
}
