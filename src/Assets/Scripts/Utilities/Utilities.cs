/*
 * An HSV colour with every channel clamped to 0–1 that converts from a Unity Color and implicitly
 * back to one. Its Lerp blends hue the short way round the colour wheel. Also holds a serializable
 * description of one pool entry and an empty class.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GarnoNo;

namespace GarnoNo
{
    /// <summary>
    /// Color HSV
    /// </summary>
    public struct ColorHSV
    {
        /// <summary>
        /// Every channel is a 0–1 fraction; hue is a fraction of the full circle, as Unity's
        /// RGBToHSV returns it.
        /// </summary>
        public float h, s, v, a;

        public ColorHSV(float h, float s, float v, float a)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            this.a = Mathf.Clamp01(a);
        }

        public ColorHSV(float h, float s, float v)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            // Alpha defaults to fully opaque.
            this.a = 1;
        }

        public ColorHSV(int h, int s, int v, int a)
        {
            // The integer constructors read channels on a 0–255 scale: an h of 128 becomes about
            // 0.502, and any value above 255 clamps to 1.
            this.h = Mathf.Clamp01(h / 255f);
            this.s = Mathf.Clamp01(s / 255f);
            this.v = Mathf.Clamp01(v / 255f);
            this.a = Mathf.Clamp01(a / 255f);
        }

        public ColorHSV(int h, int s, int v)
        {
            this.h = Mathf.Clamp01(h / 255f);
            this.s = Mathf.Clamp01(s / 255f);
            this.v = Mathf.Clamp01(v / 255f);
            this.a = 1;
        }

        public ColorHSV(Color c)
        {
            Color.RGBToHSV(c, out h, out s, out v);
            // This alpha is copied without clamping.
            a = c.a;
        }

        public static implicit operator Color(ColorHSV c)
        {
            // HSVToRGB returns an opaque colour, so the stored alpha is put back afterwards.
            Color r = Color.HSVToRGB(c.h, c.s, c.v);
            r.a = c.a;
            return r;
        }

        public static ColorHSV Lerp(ColorHSV c1, ColorHSV c2, float t)
        {
            // The hue of one colour is raised by 1 when the gap between them is shorter across the
            // wrap point. For example, with hues of 0.9 and 0.1, the gap of 0.8 is larger than
            // 0.2, so c2.h becomes 1.1. At t = 0.5 the blend gives 1.0, which Repeat turns into
            // 0.0 (red) instead of 0.5 (cyan). The structs are copies, so the caller's values are
            // unchanged.
            if (c1.h < c2.h)
            {
                if (c2.h - c1.h > c1.h + 1 - c2.h)
                    c1.h += 1;
            }
            else
            {
                if (c1.h - c2.h > c2.h + 1 - c1.h)
                    c2.h += 1;
            }
            // Repeat brings a hue above 1 back into the 0–1 range.
            float h = Mathf.Repeat(Mathf.Lerp(c1.h, c2.h, t), 1);
            float s = Mathf.Lerp(c1.s, c2.s, t);
            float v = Mathf.Lerp(c1.v, c2.v, t);
            float a = Mathf.Lerp(c1.a, c2.a, t);

            return new ColorHSV(h, s, v, a);
        }

        public static ColorHSV Lerp(Color c1, Color c2, float t)
        {
            return Lerp(new ColorHSV(c1), new ColorHSV(c2), t);
        }

    }

    /// <summary>
    /// Object Pool Item
    /// </summary>
    [Serializable]
    public struct ObjectPoolItem
    {
        public PoolableObject ObjectToPool;
        public int AmountToPool;
        public string Key;
        public bool ShouldExpand;

        public override string ToString()
        {
            if (ObjectToPool != null)
                return ObjectToPool.ToString() + "Key: " + Key;
            return base.ToString();
        }
    }

    public class BaseReorderableList
    {
    }
}
