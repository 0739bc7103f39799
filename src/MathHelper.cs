using UnityEngine;

namespace WeldeMex
{
    /// <summary>
    /// 2D segment geometry for the platform collision code.
    /// </summary>
    public static class MathHelper
    {
        // How far (in world units) a point may sit from a segment and still lie on it.
        const float ON_SEGMENT_TOLERANCE = 0.001f;

        /// <summary>
        /// True when point p lies on the segment from a to b, within a small tolerance.
        /// </summary>
        public static bool PointLaysOnSegment(Vector2 a, Vector2 b, Vector2 p, bool verbose = false)
        {
            Vector2 ab = b - a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            float distance = Vector2.Distance(a + ab * t, p);
            bool lays = distance <= ON_SEGMENT_TOLERANCE;
            if (verbose)
            {
                Debug.Log("Point " + p + " is " + distance + " from segment " + a + " - " + b + (lays ? ": on it" : ": off it"));
            }
            return lays;
        }

        /// <summary>
        /// True when segment p1-p2 and segment q1-q2 cross or touch.
        /// </summary>
        public static bool AreLineSegmentsCrossing(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q2 - q1, p1 - q1);
            float d2 = Cross(q2 - q1, p2 - q1);
            float d3 = Cross(p2 - p1, q1 - p1);
            float d4 = Cross(p2 - p1, q2 - p1);
            return d1 * d2 <= 0f && d3 * d4 <= 0f && !(d1 == 0f && d2 == 0f);
        }

        /// <summary>
        /// Where the line through p1 and p2 meets the line through q1 and q2. False, with
        /// intersection left at zero, when the lines are parallel.
        /// </summary>
        public static bool LineLineIntersection(out Vector2 intersection, Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            Vector2 r = p2 - p1;
            Vector2 s = q2 - q1;
            float denominator = Cross(r, s);
            if (Mathf.Approximately(denominator, 0f))
            {
                intersection = Vector2.zero;
                return false;
            }
            float t = Cross(q1 - p1, s) / denominator;
            intersection = p1 + r * t;
            return true;
        }

        static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }
}
