// Stand-in for Unity UI's Text (engine not available here).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        // No font exists here: a character is taken as half the font size wide (a full size for
        // wide CJK characters) and a line as 1.15 font sizes high, close to Unity's default Arial.
        private const float CharWidth = 0.5f;
        private const float LineHeight = 1.15f;
        private static readonly Regex s_RichTextTag = new Regex("<[^>]*>");

        private string m_Text = string.Empty;
        private int m_FontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public bool resizeTextForBestFit { get; set; }

        // Height of the text wrapped to the rect's width (no wrapping without a RectTransform).
        public float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransformOrNull;
                float width = rt != null ? rt.rect.width : 0f;
                string plain = s_RichTextTag.Replace(m_Text, string.Empty);
                int lines = 0;
                foreach (string paragraph in plain.Split('\n'))
                {
                    lines += LinesOf(paragraph, width);
                }
                return lines * m_FontSize * LineHeight;
            }
        }

        private int LinesOf(string paragraph, float width)
        {
            if (width <= 0f)
            {
                return 1;
            }
            int lines = 1;
            float x = 0f;
            foreach (char c in paragraph)
            {
                float w = m_FontSize * (c >= 0x2E80 ? 1f : CharWidth);
                if (x + w > width && x > 0f)
                {
                    lines++;
                    x = 0f;
                }
                x += w;
            }
            return lines;
        }
    }
}
