/*
 * Shows a numbered road point label in TextMeshPro. Assigning Index rewrites the shown number.
 * LightText jumps the label to full alpha and 1.25 times its scale, then eases it back to the
 * earlier scale.
 */
using UnityEngine;
using GarnoNo;

public class PointIndexText : RGMonoBehaviour {

    [SerializeField] TMPro.TextMeshPro text;
    public int Index {
        get => index;
        set {
            index = value;
            text.text = index.ToString();
        }
    }
    public RoadObject Road;
    float initialAlpha;
    int index;

    void Awake() {
        // Reads the serialized text's starting alpha, so the text field must be assigned before
        // Awake.
        initialAlpha = text.color.a;
    }
    public void Reset() {
        iTween.Stop(gameObject);
    }
    public void SetColor(Color color) {
        text.color = color;
    }
    public Color GetColor() {
        return text.color;
    }
    public void LightText() {
        iTween.Stop(gameObject);
        text.color = text.color.ChangeAlpha(1f);
        // Saves the scale before enlarging it, so the tween can return to that value.
        var localScale = transform.localScale;
        transform.localScale *= 1.25f;
        iTween.ScaleTo(gameObject, iTween.Hash("x", localScale.x,
            "y", localScale.y, "time", 0.25f, "easetype", iTween.EaseType.easeInSine));
    }
    public void ChangeSortingLayer(string sortingLayer) {
        text.renderer.sortingLayerName = sortingLayer;
    }
}
