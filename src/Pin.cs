/*
 * Acts as a rope anchor whose sprite tints between white when enabled and a dark, desaturated tone
 * when disabled. It pulses its scale when a rope connects. It keeps one pooled PinJoint per car
 * index, so several cars can hang on one pin. A repeat attach for the same index is ignored, and a
 * detach deactivates the joint and forgets the index.
 */
using UnityEngine;
using System.Collections.Generic;
using GarnoNo;

public class Pin : RGMonoBehaviour {
    /// <summary>
    /// Maps car index to that car's joint, and is created in Start, which must run before
    /// AttachToJoint or DetachFromJoint.
    /// </summary>
    Dictionary<int, PinJoint> connectedPins;

    void Start() {
        connectedPins = new Dictionary<int, PinJoint>();
        Disable();
    }

    public void Enable() {
        ChangeColor(Color.white);
    }
    public void Disable() {
        // Keeps the current hue and sets value to 0.5 and saturation to 0.2.
        ChangeColor(new ColorHSV(spriteRenderer.color) { v = 0.5f, s = 0.2f }, iTween.EaseType.easeOutSine);
    }
    void ChangeColor(Color color, GarnoNo.iTween.EaseType easeType = GarnoNo.iTween.EaseType.easeInSine) {
        // Stops only the named color tween, so a running connection scale pulse keeps going.
        iTween.StopByName(gameObject, "PinHighlightAnim");
        iTween.ValueTo(gameObject, iTween.Hash("name", "PinHighlightAnim", "from", spriteRenderer.color, "to", color, "time", 0.12f,
            "easetype", easeType, "onUpdate", nameof(UpdateColor)));
    }
    void UpdateColor(Color newColor) {
        spriteRenderer.color = newColor;
    }

    public void RopeConnected() {
        iTween.StopByName(gameObject, "PinConnectionAnimation");
        // Jumps to 1.2 and then settles elastically back to 1 on x and y.
        gameObject.transform.localScale = Vector3.one * 1.2f;
        iTween.ScaleTo(gameObject, iTween.Hash("name", "PinConnectionAnimation", "x", 1f, "y", 1f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
    }
    public void AttachToJoint(int carIndex, Rigidbody2D carBody) {
        if (connectedPins.ContainsKey(carIndex)) {
            return;
        }
        var pinJoint = GarnoNo.ObjectPooler.Instance.GetPooledObject<PinJoint>();
        pinJoint.transform.SetParent(transform);
        // Puts the joint at the pin's local origin, so the hinge sits at the pin center.
        pinJoint.transform.localPosition = Vector3.zero;
        pinJoint.AttachToJoint(carBody);
        connectedPins[carIndex] = pinJoint;
    }
    public void DetachFromJoint(int carIndex) {
        if (!connectedPins.ContainsKey(carIndex)) {
            return;
        }
        var pinJoint = connectedPins[carIndex];
        if (pinJoint == null) {
            return;
        }
        pinJoint.DetachFromJoint();
        connectedPins.Remove(carIndex);
    }
}
