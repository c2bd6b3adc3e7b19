using System;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// Two floats, min and max
    /// </summary>
    [Serializable]
    public struct RangeOfFloats
    {
        /// <summary>
        /// Minimum value that can be returned by Random
        /// </summary>
        [Tooltip("Minimum value (inclusive)")]
        public float Minimum;

        /// <summary>
        /// Maximum value that can be returned by Random
        /// </summary>
        [Tooltip("Maximum value (inclusive)")]
        public float Maximum;

        /// <summary>
        /// Pick a random value between minimum and maximum
        /// </summary>
        /// <returns>Random value</returns>
        public float Random()
        {
            // The float overload of Range returns values from Minimum to Maximum, both inclusive.
            return UnityEngine.Random.Range(Minimum, Maximum);
        }

        /// <summary>
        /// Pick a random value between minimum and maximum
        /// </summary>
        /// <param name="r">Random</param>
        /// <returns>Random value</returns>
        public float Random(System.Random r)
        {
            // NextDouble is in [0, 1), so this overload never returns Maximum. Minimum 2 and
            // Maximum 4 give [2, 4).
            return Minimum + ((float)r.NextDouble() * (Maximum - Minimum));
        }
    }

    /// <summary>
    /// Two integers, min and max
    /// </summary>
    [Serializable]
    public struct RangeOfIntegers
    {
        /// <summary>
        /// Minimum value that can be returned by Random
        /// </summary>
        [Tooltip("Minimum value (inclusive)")]
        public int Minimum;

        /// <summary>
        /// Maximum value that can be returned by Random
        /// </summary>
        [Tooltip("Maximum value (inclusive)")]
        public int Maximum;

        /// <summary>
        /// Pick a random value between minimum and maximum
        /// </summary>
        /// <returns>Random value</returns>
        public int Random()
        {
            // The int overload of Range excludes its upper bound, hence the +1. Minimum 1 and
            // Maximum 3 give 1, 2 or 3.
            return UnityEngine.Random.Range(Minimum, Maximum + 1);
        }

        /// <summary>
        /// Pick a random value between minimum and maximum
        /// </summary>
        /// <param name="r">Random</param>
        /// <returns>Random value</returns>
        public int Random(System.Random r)
        {
            // Next also excludes its upper bound, so the +1 makes Maximum reachable.
            return r.Next(Minimum, Maximum + 1);
        }
    }
}
