// Stand-in for UnityEngine.UI.Text (Unity engine): a label; keeps its text, size and alignment, and estimates its width.
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string content = "";
        private int size = 14;

        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public int fontSize
        {
            get { return size; }
            set { size = value; }
        }

        public TextAnchor alignment { get; set; }

        public bool resizeTextForBestFit { get; set; }

        // Estimate: the longest line, a wide (CJK) character a full font size, any other half of it.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                float line = 0f;
                foreach (char c in content)
                {
                    if (c == '\n')
                    {
                        widest = Math.Max(widest, line);
                        line = 0f;
                        continue;
                    }

                    line += c >= '\u2E80' ? size : size * 0.5f;
                }

                return Math.Max(widest, line);
            }
        }
    }
}
