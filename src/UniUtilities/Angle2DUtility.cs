using UnityEngine;

namespace UniUtilities
{
    /// <summary>
    /// Directions in the XY plane as angles in degrees, counter-clockwise from +x (up is 90).
    /// </summary>
    public static class Angle2DUtility
    {
        public static float Angle(Vector2 direction)
        {
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// The unit vector at that angle; the inverse of Angle.
        /// </summary>
        public static Vector2 VectorFromAngle(float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
        }
    }
}
