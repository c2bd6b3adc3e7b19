/*
 * Fits the camera to a 576x1024 portrait design at Start, also in edit mode. It either letterboxes
 * the viewport rect or raises the orthographic size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RatioFitter : MonoBehaviour {
    public enum AdjustMethod {
        Rect,
        Scale
    }
    public AdjustMethod Method;
    void Start() {
        AdjustCamera();
    }
    void AdjustCamera() {
        switch (Method) {
            case AdjustMethod.Rect:
                AdjustCameraRect();
                break;
            case AdjustMethod.Scale:
                AdjustCameraSize();
                break;
        }
    }
    void AdjustCameraSize() {
        //base resolution
        float width = 576;
        float height = 1024;
        float targetRatio = width / height;
        float baseSize = 5.12f;
        float deviceRatio = (float)Screen.width / Screen.height;
        // For a 0.4615 ratio screen against a 0.5625 target, the size is 0.5625 * 5.12 / 0.4615,
        // about 6.24, so the design width still fits. Wider screens keep 5.12.
        float adjustCameraSize = targetRatio * baseSize / deviceRatio;

        if (targetRatio < deviceRatio)
            adjustCameraSize = baseSize;
        GetComponent<Camera>().orthographicSize = adjustCameraSize;
    }
    void AdjustCameraRect() {
        //base resolution
        float width = 576;
        float height = 1024;
        float deviceRatio = (float)Screen.width / Screen.height;
        Camera cam = GetComponent<Camera>();
        // Resets to full screen first, so a device wider than the target returns with no bars.
        cam.rect = new Rect(0, 0, 1, 1);
        if (deviceRatio > (width / height))
            return;

        // After the early return adjustValue is at most 1. A value of 0.82 gives height 0.82 and y
        // 0.09, with equal bars above and below. Exactly 1 falls to the else branch as a full
        // rect.
        float adjustValue = deviceRatio / (width / height);
        if (adjustValue < 1) {
            Rect rect = cam.rect;
            rect.width = 1;
            rect.height = adjustValue;
            rect.x = 0;
            rect.y = (1.0f - adjustValue) / 2.0f;
            cam.rect = rect;
        } else {
            float scale = (1.0f / adjustValue);
            Rect rect = cam.rect;
            rect.width = scale;
            rect.height = 1;
            rect.x = (1.0f - scale) / 2.0f;
            rect.y = 0;
            cam.rect = rect;
        }
    }
}
