using GarnoNo.RubyFlow;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo
{
    /// <summary>
    /// Spawns pooled Ruby objects under this canvas, splits a total value among them and staggers
    /// their start times.
    /// </summary>
    public class RubyFlowHandler : RGMonoBehaviour
    {
        #region TESTING

        [Header("Testing")]
        public Transform TestFlowStart;
        public Transform Target;

        #endregion

        #region DISTORTED MOVEMENT AND TWO STEP MOVEMENT DEFAULT SETTINGS

        [Header("Distorted Movement Settings")]
        public float Time = 0.5f;

        public float DistortionFadeTime = 0.5f;

        public float Speed = 1000;

        public float DistortionMagnitude = 0.5f;

        [Header("Two Step Movement Settings")]
        public float TwoStepTime = 0.5f;

        public float SpreadTime = 0.5f;

        public float SpreadMinSpeed = 25;

        public float SpreadMaxSpeed = 100;

        public float MoveTime = 1;

        public iTween.EaseType SpreadEaseType = iTween.EaseType.easeInOutQuart;

        public iTween.EaseType MoveEaseType = iTween.EaseType.easeInOutCubic;

        #endregion

        public UnityAction<double> OnRubyReach;

        public UInt64 SendAmount = 1000;

        public uint RubyAmount = 10;

        private Camera referenceCamera;

        private Canvas canvas;

        /// <summary>
        /// The Canvas is looked up on this object once, then cached.
        /// </summary>
        private Canvas Canvas => canvas != null ? canvas : (canvas = GetComponent<Canvas>());

        private void Update()
        {
        }

        public RubyFlowHandler AddOnRubyReach(UnityAction<double> action)
        {
            OnRubyReach += action;
            return this;
        }

        /// <summary>
        /// Distorted movement usage.
        /// This method checks how much ruby you should send and instantiates by that amount.
        /// For example you send 1000 amount but you want only to see 10 ruby. Then use this method.
        /// </summary>
        public void SpawnRubyFlowDistorted(double totalValue, double rubyPerPoint, uint maxRuby, Transform pos,
            Transform target)
        {
            SpawnRubyFlowDistorted(totalValue, rubyPerPoint, maxRuby, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }

        /// <summary>
        /// Distorted movement usage.
        /// This method checks how much ruby you should send and instantiates by that amount.
        /// For example you send 1000 amount but you want only to see 10 ruby. Then use this method.
        /// </summary>
        public void SpawnRubyFlowDistorted(double totalValue, double rubyPerPoint, uint maxRuby, Vector2 pos,
            Vector2 target)
        {
            // The ruby count is the total divided by rubyPerPoint, at least 1.1, capped at
            // maxRuby, then truncated. For example, 1000 at 100 per ruby with maxRuby 5 gives 5,
            // and a tiny total gives 1.
            double amount = VariableRubyAmount(totalValue, rubyPerPoint);
            uint rubyAmount = (uint)(amount <= maxRuby ? amount : maxRuby);
            SpawnRubyFlowDistorted(totalValue, rubyAmount, pos, target);
        }

        /// <summary>
        /// Distorted movement usage.
        /// </summary>
        public void SpawnRubyFlowDistorted(double totalValue, uint amount, Transform pos, Transform target)
        {
            SpawnRubyFlowDistorted(totalValue, amount, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }

        /// <summary>
        /// Distorted movement usage.
        /// </summary>
        public void SpawnRubyFlowDistorted(double totalValue, uint amount, Vector2 pos, Vector2 target)
        {
            float delay = 0;
            float time = Time;
            // Each ruby carries the floored share, and the first leftOver rubies carry one more,
            // so the values sum to the total. 1003 over 10 gives three 101s and seven 100s.
            double rubyValue = Math.Floor(totalValue / amount);
            uint leftOver = (uint)(totalValue % amount);
            // Start times spread across Time. For 0.5 s and 10 rubies the step is 0.05 s, and the
            // last ruby starts at 0.45 s.
            float offset = time / amount;
            for (int i = 0; i < amount; i++)
            {
                Ruby ruby = ObjectPooler.Instance.GetPooledObject<Ruby>();
                // When the pool has no free Ruby, that one is skipped along with its value share,
                // and the delay does not advance.
                if (ruby != null)
                {
                    ruby.SetLayerSettings(Canvas.sortingLayerID, Canvas.sortingOrder);
                    // Parenting without keeping the world position makes pos and target read in
                    // this handler's local space.
                    ruby.transform.SetParent(transform, false);
                    ruby.transform.localPosition = pos;
                    ruby.transform.localScale = Vector3.one;
                    ruby.transform.localRotation = Quaternion.identity;
                    ruby.MoveTarget = target;

                    ruby.RubyValue = rubyValue;
                    ruby.RubyValue += ((ulong)i < leftOver) ? 1 : 0;

                    // Delegates are immutable, so each ruby keeps the handlers present at spawn
                    // time. Later AddOnRubyReach calls do not reach rubies already spawned.
                    ruby.OnRubyReach = OnRubyReach;
                    ruby.DistortedMovementSettings = new DistortedMovementSettings()
                    {
                        DistortionFadeTime = DistortionFadeTime,
                        Delay = delay,
                        Speed = Speed,
                        DistortionMagnitude = DistortionMagnitude,
                        DistortionDirection = UnityEngine.Random.insideUnitCircle
                    };
                    ruby.DistortedMovement();
                    delay += offset;
                }
            }
        }

        /// <summary>
        /// Two step movement usage.
        /// This method checks how much ruby you should send and instantiates by that amount.
        /// For example you send 1000 amount but you want only to see 10 ruby. Then use this method.
        /// </summary>
        public void SpawnRubyFlowTwoStep(double totalValue, double rubyPerPoint, uint maxRuby, Transform pos,
            Transform target)
        {
            SpawnRubyFlowTwoStep(totalValue, rubyPerPoint, maxRuby, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }

        /// <summary>
        /// Two step movement usage.
        /// This method checks how much ruby you should send and instantiates by that amount.
        /// For example you send 1000 amount but you want only to see 10 ruby. Then use this method.
        /// </summary>
        public void SpawnRubyFlowTwoStep(double totalValue, double rubyPerPoint, uint maxRuby, Vector2 pos,
            Vector2 target)
        {
            double amount = VariableRubyAmount(totalValue, rubyPerPoint);
            uint rubyAmount = (uint)(amount <= maxRuby ? amount : maxRuby);
            SpawnRubyFlowTwoStep(totalValue, rubyAmount, pos, target);
        }

        /// <summary>
        /// Two step movement usage.
        /// </summary>
        public void SpawnRubyFlowTwoStep(double totalValue, uint amount, Transform pos, Transform target)
        {
            SpawnRubyFlowTwoStep(totalValue, amount, TransformToScreenPosition(pos), TransformToScreenPosition(target));
        }

        /// <summary>
        /// Two step movement usage.
        /// Usually difference between this method and the other one is send amount but you want more ruby to build more excitement in the game.
        /// </summary>
        public void SpawnRubyFlowTwoStep(double totalValue, uint amount, Vector2 pos, Vector2 target)
        {
            // amount is unsigned, so this only catches zero, which the share and the delay step
            // divide by.
            if (amount <= 0)
            {
                Debug.LogWarning("DIVISION BY ZEROOOO");
                return;
            }

            float delay = 0;
            float time = TwoStepTime;
            double rubyValue = Math.Floor(totalValue / amount);
            double leftOver = totalValue % amount;
            float offset = time / amount;
            for (int i = 0; i < amount; i++)
            {
                Ruby ruby = ObjectPooler.Instance.GetPooledObject<Ruby>();
                if (ruby != null)
                {
                    ruby.SetLayerSettings(Canvas.sortingLayerID, Canvas.sortingOrder);
                    ruby.transform.SetParent(transform, false);
                    ruby.transform.localPosition = pos;
                    ruby.transform.localScale = Vector3.one;
                    ruby.transform.localRotation = Quaternion.identity;
                    ruby.MoveTarget = target;

                    ruby.RubyValue = rubyValue;
                    ruby.RubyValue += i >= leftOver ? 0 : 1;

                    ruby.OnRubyReach = OnRubyReach;
                    ruby.TwoStepMovementSettings = new TwoStepMovementSettings()
                    {
                        Delay = delay,
                        SpreadTime = SpreadTime,
                        SpreadMinSpeed = SpreadMinSpeed,
                        SpreadMaxSpeed = SpreadMaxSpeed,
                        MoveTime = MoveTime,
                        SpreadDirection = UnityEngine.Random.insideUnitCircle,
                        SpreadEaseType = SpreadEaseType,
                        MoveEaseType = MoveEaseType
                    };
                    ruby.TwoStepMovement();
                    delay += offset;

                }
            }
        }

        private double VariableRubyAmount(double totalValue, double rubyPerPoint)
        {
            // The 1.1 floor guarantees at least one ruby after the uint cast.
            return Math.Max((totalValue / rubyPerPoint), 1.1);
        }

        public Vector2 RateToPosition(Vector2 rate)
        {
            // Multiplies rate by sizeDelta component by component. For example, rate (0.5, -0.5)
            // with size 800×600 gives (400, -300).
            Vector2 r = rectTransform.sizeDelta;
            r.x *= rate.x;
            r.y *= rate.y;
            return r;
        }

        public Vector2 TransformToScreenPosition(Transform tr)
        {
            // SetReferenceCamera must be called first. Screen pixels become a fraction centred on
            // zero, from -0.5 to 0.5, then scale by the size. The screen centre maps to (0, 0),
            // and the right edge maps to half the width.
            Vector2 r = referenceCamera.WorldToScreenPoint(tr.position).xy();
            r.x /= Screen.width;
            r.y /= Screen.height;
            r -= Vector2.one / 2;
            return RateToPosition(r);
        }

        /// <summary>
        /// Sets the camera used to convert world positions to flow positions.
        /// </summary>
        public RubyFlowHandler SetReferenceCamera(Camera cam)
        {
            referenceCamera = cam;
            return this;
        }
    }
}
