// Stand-in for DOTween (DG.Tweening): DOScale, DOLocalMoveY, DOFade, SetEase, OnComplete; tweens run over scaled game time each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>The eases the game asks for, with DOTween's numbers.</summary>
    public enum Ease { OutQuad = 6, InOutQuad = 7, InOutCubic = 10, InQuint = 14, OutQuint = 15, InCirc = 20 }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started, killed;
        internal Action startup;
        internal Action<float> apply;

        static readonly List<Tween> active = new List<Tween>();

        static Tween()
        {
            Engine.FrameUpdated += UpdateAll;
            Engine.Resetting += () => active.Clear();
        }

        /// <summary>A tween of target: start() is read at its first update, then set(start, eased fraction) each frame.</summary>
        internal static Tweener Launch<T>(UnityEngine.Object target, float duration, Func<T> start, Action<T, float> set)
        {
            var t = new ValueTweener { target = target, duration = duration };
            T from = default;
            t.startup = () => from = start();
            t.apply = f => set(from, f);
            active.Add(t);
            return t;
        }

        /// <summary>DOTween's update: start values are taken at a tween's first update; scaled time; complete, callback, kill.</summary>
        static void UpdateAll()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                bool complete;
                try
                {
                    if (!t.started) { t.started = true; t.startup(); }
                    t.elapsed += Time.deltaTime;
                    complete = t.elapsed >= t.duration;
                    if (complete) t.elapsed = t.duration;
                    t.apply(Evaluate(t.ease, t.elapsed, t.duration));
                }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose target fails is killed with a warning.
                    Debug.LogWarning("DOTWEEN ► Target or field is missing/null () ► " + e.Message);
                    t.killed = true;
                    continue;
                }
                if (!complete) continue;
                t.killed = true;
                if (t.onComplete == null) continue;
                try { t.onComplete(); }
                catch (Exception e) { Debug.LogWarning("DOTWEEN ► An error inside a tween callback was silently taken care of > " + e.Message + "\n\n" + e.StackTrace + "\n\n"); }
            }
            active.RemoveAll(t => t.killed);
        }

        /// <summary>DOTween's EaseManager.Evaluate (Robert Penner's equations) for the eases kept.</summary>
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f) return 1f;
            switch (ease)
            {
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
                    return 0.5f * ((time -= 2) * time * time + 2);
                case Ease.InQuint: return (time /= duration) * time * time * time * time;
                case Ease.OutQuint: return ((time = time / duration - 1) * time * time * time * time + 1);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                default: return -(time /= duration) * (time - 2); // OutQuad, DOTween's default
            }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class ValueTweener : Tweener { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Tween.Launch(target, duration, () => target.localScale,
            (start, f) => target.localScale = new Vector3(start.x + (endValue.x - start.x) * f, start.y + (endValue.y - start.y) * f, start.z + (endValue.z - start.z) * f));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => Tween.Launch(target, duration, () => target.localPosition.y,
            (start, f) => { var p = target.localPosition; p.y = start + (endValue - start) * f; target.localPosition = p; });
    }

    public static class DOTweenModuleUI
    {
        /// <summary>Fades the alpha of an Image, a Text or any Graphic (its r, g, b stay as they are at each step).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration) => Tween.Launch(target, duration, () => target.color.a,
            (start, f) => { var c = target.color; c.a = start + (endValue - start) * f; target.color = c; });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => Tween.Launch(target, duration, () => target.alpha,
            (start, f) => target.alpha = start + (endValue - start) * f);
    }
}
