using UnityEngine;

namespace TalsaVan
{
    /// <summary>
    /// Small geometry helpers on the ground plane.
    /// </summary>
    public static class GUtil
    {
        /// <summary>
        /// The rotation that looks along velocity; velocity must not be zero.
        /// </summary>
        public static Quaternion FollowVelociy(Vector3 pos, Vector3 velocity)
        {
            return Quaternion.LookRotation(velocity);
        }

        /// <summary>
        /// The ground-plane part of v: (x, z).
        /// </summary>
        public static Vector2 GetVector2(Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        /// <summary>
        /// Squared distance from p to the segment a-b, e.g. a = (0,0,0), b = (10,0,0) and
        /// p = (5,0,3) give 9; beyond an end it is the distance to that end.
        /// </summary>
        public static float PointToSegmentSqrt(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
            return (a + ab * t - p).sqrMagnitude;
        }
    }
}
