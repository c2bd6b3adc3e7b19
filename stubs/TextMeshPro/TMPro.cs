// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshPro (in the world) and TextMeshProUGUI (on a canvas); text and colour, nothing drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string textValue = "";
        public virtual string text { get => textValue; set => textValue = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshPro : TMP_Text
    {
        /// <summary>The object's Renderer (a MeshRenderer is added when there is none, as TextMesh Pro requires one).</summary>
        public Renderer renderer => GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>();
    }

    public class TextMeshProUGUI : TMP_Text { }
}
