// Stand-in for the geometry inside Unity's physics engine: world shapes (oriented boxes and capsules, a sphere being a capsule of no length), their overlap and ray tests.
using System;

namespace UnityEngine
{
    public static partial class Physics
    {
        /// <summary>
        /// Shapes are oriented boxes (center, rotation, half) or capsules (segment a to b plus
        /// radius; a sphere has a equal to b). Penetrate picks its test by pair: closest points
        /// between segments for two capsules, a search along the capsule's segment for box against
        /// capsule, and fifteen separating axes for two boxes, keeping the smallest overlap as
        /// depth.
        /// </summary>
        internal struct Shape
        {
            public bool box;
            public Vector3 center, half, a, b;
            public Quaternion rotation;
            public float radius;

            public float Reach { get { return box ? half.magnitude : (b - a).magnitude * 0.5f + radius; } }

            public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
            {
                return new Shape { box = true, center = center, rotation = rotation, half = half, a = center, b = center };
            }
            public static Shape Capsule(Vector3 a, Vector3 b, float radius)
            {
                return new Shape { center = (a + b) * 0.5f, rotation = Quaternion.identity, a = a, b = b, radius = radius };
            }
            public static Shape Capsule(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 center, float radius, float height, int direction)
            {
                float[] s = { Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z) };
                float r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
                float reach = Math.Max(height * s[direction] * 0.5f - r, 0f);
                Vector3 axis = rotation * (direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward);
                Vector3 c = position + rotation * Vector3.Scale(center, scale);
                return Capsule(c - axis * reach, c + axis * reach, r);
            }

            private Vector3 Axis(int i) { return rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward); }
            private static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

            // Separation test: true where the shapes overlap deeper than -margin; normal is the way to move this shape out of the other.
            public bool Penetrate(Shape other, float margin, out Vector3 normal, out float depth)
            {
                if (!box && !other.box)
                {
                    ClosestOnSegments(a, b, other.a, other.b, out Vector3 p, out Vector3 q);
                    return Apart(p - q, radius + other.radius, margin, out normal, out depth);
                }
                if (!box) return other.AgainstCapsule(this, margin, out normal, out depth);
                if (!other.box)
                {
                    bool hit = AgainstCapsule(other, margin, out normal, out depth);
                    normal = -normal;
                    return hit;
                }
                return AgainstBox(other, margin, out normal, out depth);
            }

            private static bool Apart(Vector3 gap, float reach, float margin, out Vector3 normal, out float depth)
            {
                float d = gap.magnitude;
                normal = d > 1e-6f ? gap / d : Vector3.up;
                depth = reach - d;
                return depth > -margin;
            }

            // This box against a capsule; normal moves the capsule out.
            private bool AgainstCapsule(Shape cap, float margin, out Vector3 normal, out float depth)
            {
                float lo = 0f, hi = 1f;
                if ((cap.b - cap.a).sqrMagnitude > 1e-12f)
                {
                    // the distance to a box is convex along the segment
                    for (int i = 0; i < 40; i++)
                    {
                        // Each of the 40 steps keeps two thirds of the interval, so the point
                        // found lies within (2/3)^40, about 9e-8, of the segment's length from the
                        // closest one.
                        float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                        if (Distance(Vector3.LerpUnclamped(cap.a, cap.b, m1)) < Distance(Vector3.LerpUnclamped(cap.a, cap.b, m2))) hi = m2; else lo = m1;
                    }
                }
                Vector3 p = Vector3.LerpUnclamped(cap.a, cap.b, (lo + hi) * 0.5f);
                Vector3 local = Quaternion.Inverse(rotation) * (p - center);
                if (Math.Abs(local.x) > half.x || Math.Abs(local.y) > half.y || Math.Abs(local.z) > half.z)
                    return Apart(p - Closest(p), cap.radius, margin, out normal, out depth);
                int axis = 0;
                for (int i = 1; i < 3; i++) if (Get(half, i) - Math.Abs(Get(local, i)) < Get(half, axis) - Math.Abs(Get(local, axis))) axis = i;
                normal = Axis(axis) * (Get(local, axis) < 0f ? -1f : 1f);
                // Depth is the distance to the nearest face plus the capsule's whole radius: a
                // point 0.1 inside a face with radius 0.5 gives 0.6.
                depth = Get(half, axis) - Math.Abs(Get(local, axis)) + cap.radius;
                return true;
            }

            private bool AgainstBox(Shape other, float margin, out Vector3 normal, out float depth)
            {
                Vector3 gap = center - other.center;
                normal = Vector3.up;
                depth = float.MaxValue;
                for (int i = 0; i < 15; i++)
                {
                    Vector3 l = i < 3 ? Axis(i) : i < 6 ? other.Axis(i - 3) : Vector3.Cross(Axis((i - 6) / 3), other.Axis((i - 6) % 3));
                    float len = l.magnitude;
                    if (len < 1e-4f) continue;
                    l /= len;
                    float along = Vector3.Dot(gap, l);
                    float overlap = Extent(l) + other.Extent(l) - Math.Abs(along);
                    if (overlap <= -margin) return false;
                    if (overlap < depth) { depth = overlap; normal = along < 0f ? -l : l; }
                }
                return true;
            }

            private float Extent(Vector3 l)
            {
                return Math.Abs(Vector3.Dot(Axis(0), l)) * half.x + Math.Abs(Vector3.Dot(Axis(1), l)) * half.y + Math.Abs(Vector3.Dot(Axis(2), l)) * half.z;
            }

            public Vector3 Closest(Vector3 p)
            {
                if (!box) return ClosestOnSegment(p, a, b);
                Vector3 l = Quaternion.Inverse(rotation) * (p - center);
                l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
                return center + rotation * l;
            }
            private float Distance(Vector3 p) { return (p - Closest(p)).magnitude; }

            private static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
            {
                Vector3 ab = b - a;
                float len = ab.sqrMagnitude;
                return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
            }

            private static void ClosestOnSegments(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
            {
                Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
                float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0f, t = 0f;
                if (a <= 1e-12f && e > 1e-12f) t = Mathf.Clamp01(f / e);
                else if (a > 1e-12f)
                {
                    float c = Vector3.Dot(d1, r);
                    if (e <= 1e-12f) s = Mathf.Clamp01(-c / a);
                    else
                    {
                        float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
                        s = denom > 1e-12f ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
                        t = (bb * s + f) / e;
                        if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                        else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / a); }
                    }
                }
                c1 = p1 + d1 * s;
                c2 = p2 + d2 * t;
            }

            // Ray (unit direction) against the shape grown by extra; no hit where the ray starts inside.
            public bool Raycast(Vector3 origin, Vector3 dir, float extra, out float distance, out Vector3 normal)
            {
                distance = float.PositiveInfinity;
                normal = Vector3.zero;
                if (box)
                {
                    // The box grows by extra along each axis, so its corners stay square: at a
                    // corner it reaches extra·√3 beyond the true corner instead of extra, and a
                    // sphere cast hits there sooner than Unity's SphereCast, which sweeps the
                    // rounded shape.
                    Vector3 h = half + Vector3.one * extra;
                    Quaternion inv = Quaternion.Inverse(rotation);
                    Vector3 lo = inv * (origin - center), ld = inv * dir;
                    float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                    int axis = -1;
                    for (int i = 0; i < 3; i++)
                    {
                        float o = Get(lo, i), d = Get(ld, i), e = Get(h, i);
                        if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > e) return false; continue; }
                        float t1 = (-e - o) / d, t2 = (e - o) / d;
                        if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                        if (t1 > enter) { enter = t1; axis = i; }
                        exit = Math.Min(exit, t2);
                    }
                    if (axis < 0 || enter > exit || enter < 0f) return false;
                    distance = enter;
                    normal = Axis(axis) * (Get(ld, axis) > 0f ? -1f : 1f);
                    return true;
                }
                float r = radius + extra;
                if ((ClosestOnSegment(origin, a, b) - origin).sqrMagnitude <= r * r) return false;
                RaySphere(origin, dir, a, r, ref distance, ref normal);
                RaySphere(origin, dir, b, r, ref distance, ref normal);
                float len = (b - a).magnitude;
                if (len > 1e-6f)
                {
                    Vector3 u = (b - a) / len, m = origin - a;
                    Vector3 dp = dir - u * Vector3.Dot(dir, u), mp = m - u * Vector3.Dot(m, u);
                    float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(mp, dp), disc = qb * qb - qa * (Vector3.Dot(mp, mp) - r * r);
                    if (qa > 1e-12f && disc >= 0f)
                    {
                        float t = (-qb - (float)Math.Sqrt(disc)) / qa, along = Vector3.Dot(m + dir * t, u);
                        if (t >= 0f && t < distance && along >= 0f && along <= len) { distance = t; normal = (mp + dp * t) / r; }
                    }
                }
                return distance < float.PositiveInfinity;
            }

            private static void RaySphere(Vector3 origin, Vector3 dir, Vector3 c, float r, ref float distance, ref Vector3 normal)
            {
                Vector3 m = origin - c;
                float b = Vector3.Dot(m, dir), disc = b * b - (Vector3.Dot(m, m) - r * r);
                if (disc < 0f) return;
                float t = -b - (float)Math.Sqrt(disc);
                if (t >= 0f && t < distance) { distance = t; normal = (m + dir * t) / r; }
            }
        }
    }
}
