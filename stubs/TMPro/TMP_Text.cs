// Stand-in for TextMesh Pro's text components: they keep their text and colour, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public Bounds textBounds { get { return new Bounds(Vector3.zero, new Vector3(text.Length * 10f, 10f, 0f)); } }
        public void SetText(string sourceText) { text = sourceText; }
        // the text ends at the first '\0'
        public void SetCharArray(char[] sourceText) { int end = System.Array.IndexOf(sourceText, '\0'); text = new string(sourceText, 0, end < 0 ? sourceText.Length : end); }
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
