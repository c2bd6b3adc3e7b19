using UnityEngine;

namespace GarnoNo.Copypasta
{
    /// <summary>
    /// Robert Penner's easing equations: from start to end as value goes from 0 to 1.
    /// </summary>
    public static class Ease
    {
        public static float EaseInOutSine(float start, float end, float value)
        {
            end -= start;
            return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1) + start;
        }
    }
}
