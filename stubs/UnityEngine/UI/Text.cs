// Stand-in for Unity's Text (engine not available here); sizes come from a fixed-advance font model
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }

        public float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line)
                    {
                        w += c < 128 ? fontSize * 0.5f : fontSize;
                    }
                    best = w > best ? w : best;
                }
                return best;
            }
        }

        public float preferredHeight
        {
            get { return string.IsNullOrEmpty(text) ? 0f : text.Split('\n').Length * fontSize * lineSpacing; }
        }
    }
}
