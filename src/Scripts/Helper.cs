using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Angles and directions in degrees, counter-clockwise from +x.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The heading from one point to another.
        /// </summary>
        public static float AngleBetweenVector2(Vector2 from, Vector2 to)
        {
            return DirectionToDegree(to - from);
        }

        public static float DirectionToDegree(Vector2 direction)
        {
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }

        public static Vector2 DegreeToDirection(float degree)
        {
            return new Vector2(Mathf.Cos(degree * Mathf.Deg2Rad), Mathf.Sin(degree * Mathf.Deg2Rad));
        }
    }
}
