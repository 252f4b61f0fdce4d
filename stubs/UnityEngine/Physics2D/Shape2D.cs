// Stand-in for UnityEngine's 2D physics geometry (engine absent): world shapes as axis-aligned boxes and circles,
// with overlap, containment, closest-point and swept (ray/circle/box cast) tests computed for real.
using System;

namespace UnityEngine
{
    // A collider's shape in world space: a box (center, half extents) or a circle (center, radius).
    internal struct Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public Vector2 half;
        public float radius;

        public static Shape2D Box(Vector2 center, Vector2 half)
        {
            Shape2D s = new Shape2D();
            s.center = center;
            s.half = new Vector2(Math.Abs(half.x), Math.Abs(half.y));
            return s;
        }

        public static Shape2D Circle(Vector2 center, float radius)
        {
            Shape2D s = new Shape2D();
            s.isCircle = true;
            s.center = center;
            s.radius = Math.Abs(radius);
            return s;
        }

        public Vector2 Min
        {
            get
            {
                return isCircle
                    ? new Vector2(center.x - radius, center.y - radius)
                    : new Vector2(center.x - half.x, center.y - half.y);
            }
        }

        public Vector2 Max
        {
            get
            {
                return isCircle
                    ? new Vector2(center.x + radius, center.y + radius)
                    : new Vector2(center.x + half.x, center.y + half.y);
            }
        }

        public Shape2D Moved(Vector2 delta)
        {
            Shape2D s = this;
            s.center = new Vector2(center.x + delta.x, center.y + delta.y);
            return s;
        }

        public bool Contains(Vector2 p)
        {
            float dx = p.x - center.x;
            float dy = p.y - center.y;
            if (isCircle)
            {
                return dx * dx + dy * dy <= radius * radius;
            }
            return Math.Abs(dx) <= half.x && Math.Abs(dy) <= half.y;
        }

        // The point of this shape nearest to p (p itself when inside).
        public Vector2 ClosestPoint(Vector2 p)
        {
            if (isCircle)
            {
                float dx = p.x - center.x;
                float dy = p.y - center.y;
                float d = (float)Math.Sqrt(dx * dx + dy * dy);
                if (d <= radius)
                {
                    return p;
                }
                return new Vector2(center.x + dx / d * radius, center.y + dy / d * radius);
            }
            return new Vector2(
                Math.Max(center.x - half.x, Math.Min(p.x, center.x + half.x)),
                Math.Max(center.y - half.y, Math.Min(p.y, center.y + half.y)));
        }

        // True when the shapes overlap by more than nothing; margin widens the test (a contact distance).
        public static bool Overlap(Shape2D a, Shape2D b, float margin)
        {
            if (!a.isCircle && !b.isCircle)
            {
                return Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x + margin
                    && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y + margin;
            }
            if (a.isCircle && b.isCircle)
            {
                float dx = a.center.x - b.center.x;
                float dy = a.center.y - b.center.y;
                float r = a.radius + b.radius + margin;
                return dx * dx + dy * dy < r * r;
            }
            Shape2D circle = a.isCircle ? a : b;
            Shape2D box = a.isCircle ? b : a;
            Vector2 q = box.ClosestPoint(circle.center);
            float qx = circle.center.x - q.x;
            float qy = circle.center.y - q.y;
            float rr = circle.radius + margin;
            if (box.Contains(circle.center))
            {
                return true;
            }
            return qx * qx + qy * qy < rr * rr;
        }

        // Sweeps a probe (a point when probeHalf is zero and probeRadius is zero, a circle, or a box) from
        // origin along the unit direction dir up to maxDistance against this shape. On a hit gives the travelled
        // distance, the surface normal and the contact point. A probe that starts overlapping hits at distance 0.
        public bool Sweep(Vector2 origin, Vector2 dir, float maxDistance, Vector2 probeHalf, float probeRadius,
            out float distance, out Vector2 normal, out Vector2 point)
        {
            // Minkowski sum of this shape and the probe: a rectangle grown by a rounding radius.
            Vector2 rectHalf;
            float round;
            if (isCircle)
            {
                rectHalf = probeHalf;
                round = radius + probeRadius;
            }
            else
            {
                rectHalf = new Vector2(half.x + probeHalf.x, half.y + probeHalf.y);
                round = probeRadius;
            }

            distance = 0f;
            normal = Vector2.zero;
            point = origin;

            if (InsideRounded(origin, center, rectHalf, round))
            {
                Vector2 probeCenter = origin;
                point = ClosestPoint(probeCenter);
                if (dir.x != 0f || dir.y != 0f)
                {
                    normal = new Vector2(-dir.x, -dir.y);
                }
                else
                {
                    float nx = probeCenter.x - point.x;
                    float ny = probeCenter.y - point.y;
                    float len = (float)Math.Sqrt(nx * nx + ny * ny);
                    normal = len > 1e-6f ? new Vector2(nx / len, ny / len) : Vector2.zero;
                }
                return true;
            }

            if (dir.x == 0f && dir.y == 0f)
            {
                return false;
            }

            float best = float.PositiveInfinity;
            Vector2 bestNormal = Vector2.zero;
            float t;
            Vector2 n;
            if (round <= 0f)
            {
                if (RayBox(origin, dir, center, rectHalf, out t, out n))
                {
                    best = t;
                    bestNormal = n;
                }
            }
            else
            {
                if (RayBox(origin, dir, center, new Vector2(rectHalf.x + round, rectHalf.y), out t, out n) && t < best)
                {
                    best = t;
                    bestNormal = n;
                }
                if (RayBox(origin, dir, center, new Vector2(rectHalf.x, rectHalf.y + round), out t, out n) && t < best)
                {
                    best = t;
                    bestNormal = n;
                }
                for (int i = 0; i < 4; i++)
                {
                    Vector2 corner = new Vector2(
                        center.x + ((i & 1) == 0 ? -rectHalf.x : rectHalf.x),
                        center.y + ((i & 2) == 0 ? -rectHalf.y : rectHalf.y));
                    if (RayCircle(origin, dir, corner, round, out t, out n) && t < best)
                    {
                        best = t;
                        bestNormal = n;
                    }
                }
            }

            if (float.IsPositiveInfinity(best) || best > maxDistance)
            {
                return false;
            }
            distance = best;
            normal = bestNormal;
            Vector2 probeAt = new Vector2(origin.x + dir.x * best, origin.y + dir.y * best);
            // The contact lies on this shape's surface, toward the probe.
            point = ClosestPoint(probeAt);
            return true;
        }

        private static bool InsideRounded(Vector2 p, Vector2 c, Vector2 rectHalf, float round)
        {
            float dx = Math.Max(Math.Abs(p.x - c.x) - rectHalf.x, 0f);
            float dy = Math.Max(Math.Abs(p.y - c.y) - rectHalf.y, 0f);
            if (round <= 0f)
            {
                return Math.Abs(p.x - c.x) <= rectHalf.x && Math.Abs(p.y - c.y) <= rectHalf.y;
            }
            return dx * dx + dy * dy <= round * round;
        }

        // Ray against an axis-aligned box (slab test); the ray starts outside.
        private static bool RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            Vector2 enterNormal = Vector2.zero;

            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y;
                float da = axis == 0 ? d.x : d.y;
                float lo = (axis == 0 ? c.x - h.x : c.y - h.y);
                float hi = (axis == 0 ? c.x + h.x : c.y + h.y);
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < lo || oa > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - oa) / da;
                float t2 = (hi - oa) / da;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    enterNormal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMax < 0f || tMin < 0f)
            {
                return false;
            }
            t = tMin;
            normal = enterNormal;
            return true;
        }

        // Ray against a circle; the ray starts outside.
        private static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            float mx = o.x - c.x;
            float my = o.y - c.y;
            float b = mx * d.x + my * d.y;
            float cc = mx * mx + my * my - r * r;
            if (cc > 0f && b > 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            float px = o.x + d.x * t - c.x;
            float py = o.y + d.y * t - c.y;
            float len = (float)Math.Sqrt(px * px + py * py);
            normal = len > 1e-6f ? new Vector2(px / len, py / len) : new Vector2(-d.x, -d.y);
            return true;
        }
    }
}
