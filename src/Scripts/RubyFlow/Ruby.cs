/*
 * Moves a pooled ruby to MoveTarget in its parent's local space, then reports it.
 * DistortedMovement runs a coroutine that steps toward the target at fixed speed with a fading
 * sideways push; TwoStepMovement chains two iTween value tweens, a spread and then a move, both
 * feeding OnMoveUpdate. Both end in Reach, which passes RubyValue to OnRubyReach and calls
 * Deactivate, so CleanUp runs before the pool takes the ruby back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo.RubyFlow
{
    /// <summary>
    /// How a ruby flies to its target at Speed, pushed sideways at first (the push fades over DistortionFadeTime).
    /// </summary>
    public class DistortedMovementSettings
    {
        public float Delay;
        /// <summary>
        /// Seconds for the push to fade from full to none; zero or less gives no push at all.
        /// </summary>
        public float DistortionFadeTime;
        public float Speed;
        public float DistortionMagnitude;
        public Vector2 DistortionDirection;
    }

    /// <summary>
    /// How a ruby first spreads out, then flies to its target.
    /// </summary>
    public class TwoStepMovementSettings
    {
        public float Delay;
        /// <summary>
        /// Both the spread tween's length and a factor of its distance, which is a random speed
        /// between SpreadMinSpeed and SpreadMaxSpeed times this.
        /// </summary>
        public float SpreadTime;
        public float SpreadMinSpeed;
        public float SpreadMaxSpeed;
        public float MoveTime;
        public Vector2 SpreadDirection;
        public iTween.EaseType SpreadEaseType;
        public iTween.EaseType MoveEaseType;
    }

    /// <summary>
    /// One ruby of a flow: moves in its canvas to MoveTarget, then hands RubyValue to OnRubyReach and goes back to the pool.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class Ruby : PoolableObject
    {
        public Vector2 MoveTarget;
        public double RubyValue;
        public UnityAction<double> OnRubyReach;
        public DistortedMovementSettings DistortedMovementSettings;
        public TwoStepMovementSettings TwoStepMovementSettings;

        public override void Init()
        {
        }

        public override void CleanUp()
        {
            // Ends any movement and drops the listener, so neither carries over to the ruby's next
            // hand-out; the caller must set OnRubyReach again each time.
            StopAllCoroutines();
            iTween.Stop(gameObject);
            OnRubyReach = null;
        }

        /// <summary>
        /// Draws the ruby on the given sorting layer and order.
        /// </summary>
        public void SetLayerSettings(int sortingLayerID, int sortingOrder)
        {
            Canvas canvas = GetComponent<Canvas>();
            canvas.sortingLayerID = sortingLayerID;
            canvas.sortingOrder = sortingOrder;
        }

        public void DistortedMovement()
        {
            StartCoroutine(DistortedRoutine(DistortedMovementSettings));
        }

        private IEnumerator DistortedRoutine(DistortedMovementSettings settings)
        {
            yield return new WaitForSeconds(settings.Delay);
            float time = 0f;
            while (true)
            {
                Vector2 position = transform.localPosition;
                Vector2 toTarget = MoveTarget - position;
                float step = settings.Speed * Time.deltaTime;
                // Stops once the target is within this frame's step, and Reach covers the rest
                // instead of overshooting.
                if (toTarget.magnitude <= step)
                {
                    break;
                }
                // Fade goes from 1 to 0: with DistortionFadeTime 0.5, time 0.25 gives 0.5, and any
                // time from 0.5 on gives 0.
                float fade = settings.DistortionFadeTime > 0f ? 1f - Mathf.Clamp01(time / settings.DistortionFadeTime) : 0f;
                Vector2 forward = toTarget.normalized;
                Vector2 side = new Vector2(-forward.y, forward.x);
                // Example: forward (1,0), side (0,1), DistortionDirection (0,2), magnitude 0.5 and
                // fade 1 give (1,0)+(0,1)·2·0.5 = (1,1); this is not renormalized, so while pushed
                // the ruby covers more than step per frame.
                Vector2 direction = forward + side * Vector2.Dot(settings.DistortionDirection, side) * settings.DistortionMagnitude * fade;
                transform.localPosition = position + direction * step;
                // time starts after the delay, so the fade begins when movement does.
                time += Time.deltaTime;
                yield return null;
            }
            Reach();
        }

        public void TwoStepMovement()
        {
            TwoStepMovementSettings settings = TwoStepMovementSettings;
            Vector2 start = transform.localPosition;
            float speed = Random.Range(settings.SpreadMinSpeed, settings.SpreadMaxSpeed);
            // Example: start (0,0), SpreadDirection (3,4) normalized to (0.6,0.8), speed 100 and
            // SpreadTime 0.5 give a spread point of (30,40).
            Vector2 spread = start + settings.SpreadDirection.normalized * speed * settings.SpreadTime;
            // Delay applies to the spread only; iTween calls OnMoveUpdate and OnSpreadComplete on
            // this GameObject by name.
            iTween.ValueTo(gameObject, iTween.Hash("name", "RubySpread", "from", start, "to", spread, "time", settings.SpreadTime,
                "delay", settings.Delay, "easetype", settings.SpreadEaseType, "onupdate", nameof(OnMoveUpdate), "oncomplete", nameof(OnSpreadComplete)));
        }

        private void OnSpreadComplete()
        {
            // Starts from wherever the spread ended, with no delay.
            iTween.ValueTo(gameObject, iTween.Hash("name", "RubyMove", "from", (Vector2)transform.localPosition, "to", MoveTarget,
                "time", TwoStepMovementSettings.MoveTime, "easetype", TwoStepMovementSettings.MoveEaseType,
                "onupdate", nameof(OnMoveUpdate), "oncomplete", nameof(Reach)));
        }

        private void OnMoveUpdate(Vector2 position)
        {
            transform.localPosition = position;
        }

        private void Reach()
        {
            transform.localPosition = MoveTarget;
            if (OnRubyReach != null)
            {
                OnRubyReach.Invoke(RubyValue);
            }
            // Runs CleanUp and then Pool.Recall, so Pool must be set, as ObjectPooler does when it
            // creates the ruby.
            Deactivate();
        }
    }
}
