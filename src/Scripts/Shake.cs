/*
 * Jitters a transform's local position around a rest point while a countdown runs, then snaps it
 * back. StartShake sets both the countdown and its reference length. Each frame, Update offsets
 * the position by a random point in a sphere scaled by shakeAmount, optionally fading the amount
 * by the remaining fraction. The countdown runs on scaled or unscaled time.
 */
using UnityEngine;

namespace GarnoNo
{
    public class Shake: MonoBehaviour
    {
        public Transform camTransform;

        public bool IsUnscaled = true;
     
        // How long the object should shake for.
        public float shakeDuration = 0f;
        private float shakeTime;
     
        // Amplitude of the shake. A larger value shakes the camera harder.
        public float shakeAmount = 0.7f;
        public float decreaseFactor = 1.0f;
     
        public bool WillShakeDampen;
     
        private Vector3 originalPos;
     
        void Awake()
        {
            if (camTransform == null)
            {
                camTransform = GetComponent(typeof(Transform)) as Transform;
            }
        }
     
        void OnEnable()
        {
            // Update writes this rest position back on every frame without a shake, so the
            // transform stays where it was when enabled.
            originalPos = camTransform.localPosition;
        }
     
        void Update()
        {
            if (Input.GetKeyDown (KeyCode.U)) {
                StartShake (3f);
            }

            if (shakeDuration > 0) {
                float tempShakeAmount = shakeAmount;
                if (WillShakeDampen)
                {
                    // With damping, the amplitude falls linearly with the remaining share: at 3 s
                    // of 3 it is the full shakeAmount, and at 1.5 s it is half.
                    float evalutePoint = shakeDuration / shakeTime;
                    tempShakeAmount = Mathf.Lerp(0f, shakeAmount, evalutePoint);
                }

                camTransform.localPosition = originalPos + Random.insideUnitSphere * tempShakeAmount;

                shakeDuration -= (!IsUnscaled ? Time.deltaTime : Time.unscaledDeltaTime) * decreaseFactor;
            } else {
                shakeDuration = 0f;
                camTransform.localPosition = originalPos;
            }
        }

        public void StartShake(float duration)
        {
            shakeTime = duration;
            shakeDuration = duration;
        }

        public void AddShake(float duration)
        {
            shakeDuration += duration;
            // The clamp caps the countdown at the last StartShake duration. Before any StartShake
            // call, shakeTime is 0, so AddShake starts no shake.
            shakeDuration = Mathf.Clamp(shakeDuration, 0f, shakeTime);
        }
    }
}
