// Stand-in for the Unity engine's UI: Graphic, Image and Text keep the values set (no rendering).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        // Unset (or set to null) it is the shared default UI material, as in Unity.
        static readonly Material defaultMaterial = new Material(Shader.Find("UI/Default"));
        Material m_Material;
        public Material material { get { return m_Material ?? defaultMaterial; } set { m_Material = value; } }
        public bool raycastTarget { get; set; } = true;
        // In Unity a Graphic requires a RectTransform, so one is added if the object lacks it.
        public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        private float m_FillAmount = 1f;
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public int fontSize { get; set; } = 14;

        // No font rendering: rich-text tags are dropped, a CJK character is fontSize wide, any
        // other fontSize / 2; lines are fontSize high and wrap at the rect's width when it has one.
        public virtual float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (string line in PlainLines()) max = System.Math.Max(max, LineWidth(line));
                return max;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float wrap = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in PlainLines())
                    lines += wrap > 0 ? System.Math.Max(1, (int)System.Math.Ceiling(LineWidth(line) / wrap)) : 1;
                return lines * fontSize;
            }
        }

        private string[] PlainLines()
        {
            return System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "").Split('\n');
        }

        private float LineWidth(string line)
        {
            float w = 0;
            foreach (char c in line) w += c >= 0x2E80 ? fontSize : fontSize / 2f;
            return w;
        }
    }
}
