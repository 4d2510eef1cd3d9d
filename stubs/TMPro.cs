// Stand-in for TextMesh Pro, not the package: texts keep their state, nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public float fontSize = 36;
        public Color color = Color.white;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>
    /// A field's custom validator: edits the text and the caret for a typed character and returns
    /// it, or returns 0 to reject it.
    /// </summary>
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
