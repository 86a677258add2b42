// Stand-in for the TextMesh Pro package (TMPro): UI text components holding their text, nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        protected string m_text = string.Empty;

        public string text { get => m_text; set => m_text = value ?? string.Empty; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
