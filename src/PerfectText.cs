/*
 * Pops a "perfect" label showing the player's next streak count. The label scales in over 0.25 s,
 * then fades out over 0.75 s.
 */
using UnityEngine;
using UnityEngine.UI;

using GarnoNo;

public class PerfectText : RGMonoBehaviour {
    public float ScaleSize = 1f;

    Text _text;
    Text text => _text ?? (_text = GetComponent<Text>());

    public void ShowRoutine() {
        // Adds one because RacingManager.PerfectSuccess calls this before car.OnPerfect updates
        // the streak.
        text.text = "完美  " + (RacingManager.Instance.PlayerCar.PerfectStreak + 1);
        iTween.Stop(gameObject);
        transform.localScale = Vector3.zero;
        // A value of 0 maps to alpha 1, so the text starts opaque while at zero scale.
        OnFadeUpdate(0f);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * ScaleSize, "time", 0.25f, "easetype",
            iTween.EaseType.easeOutBack, "oncomplete", nameof(OnScaleComplete)));
    }
    void OnScaleComplete() {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.75f,
            "easetype", iTween.EaseType.easeInCirc, "onupdate", nameof(OnFadeUpdate)));
    }
    void OnFadeUpdate(float val) {
        // The reversed range maps 0 to alpha 1 and 1 to alpha 0, so 0.25 gives 0.75.
        float alpha = Mathf.InverseLerp(1f, 0f, val);
        text.color = text.color.ChangeAlpha(alpha);
    }
}
