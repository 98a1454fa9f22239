// Stand-in for UnityEngine.Collider, its box, sphere and capsule kinds and CharacterController: world shapes the Physics queries test.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>
        /// Disabling a collider leaves its bounds unchanged here, where Unity reports an empty box
        /// for a disabled collider.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world box around the shape.
        public Bounds bounds { get { return new Bounds(WorldCenter(), WorldExtents() * 2f); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>
        /// Unity's Collider also has public ClosestPoint, Raycast and attachedRigidbody; here the
        /// shape tests are internal.
        /// </summary>
        internal virtual Vector3 WorldCenter() { return transform.position; }
        internal virtual Vector3 WorldExtents() { return Vector3.zero; }

        // A collider of no kind has no shape: nothing touches it.
        internal virtual Vector3 ClosestPointOnShape(Vector3 p) { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); }

        // The first entry of the ray into the shape, within maxDistance; a ray starting inside does not hit.
        internal virtual bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

        internal static bool RaySphere(Ray ray, Vector3 center, float radius, out float t)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
            return c > 0f && disc >= 0f && t >= 0f;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f)
                return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }

        Vector3 Axis(int i) { return transform.rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward); }
        float Half(int i) { return Math.Abs(size[i] * transform.lossyScale[i]) * 0.5f; }

        internal override Vector3 WorldExtents()
        {
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis(i) * Half(i);
                e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            }
            return e;
        }

        internal override Vector3 ClosestPointOnShape(Vector3 p)
        {
            Vector3 c = WorldCenter(), result = c;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis(i);
                result += a * Mathf.Clamp(Vector3.Dot(p - c, a), -Half(i), Half(i));
            }
            return result;
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = WorldCenter();
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis(i);
                float o = Vector3.Dot(ray.origin - c, a), d = Vector3.Dot(ray.direction, a), h = Half(i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < -h || o > h)
                        return false;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                Vector3 n = -a;
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t;
                    n = a;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = n;
                }
                tMax = Math.Min(tMax, t2);
            }
            distance = tMin;
            return tMin <= tMax && tMin > 0f && tMin <= maxDistance;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * MaxAbs(s.x, MaxAbs(s.y, s.z));
        }

        internal override Vector3 WorldExtents() { float r = WorldRadius(); return new Vector3(r, r, r); }

        internal override Vector3 ClosestPointOnShape(Vector3 p)
        {
            Vector3 c = WorldCenter(), d = p - c;
            float r = WorldRadius();
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter();
            bool hit = RaySphere(ray, c, WorldRadius(), out distance) && distance <= maxDistance;
            normal = hit ? (ray.GetPoint(distance) - c).normalized : Vector3.zero;
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0, 1 and 2 lay the capsule along local X, Y and Z.
        public int direction { get; set; } = 1;

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }
        internal override Vector3 WorldExtents() { return Capsule.Of(this, center, radius, height, direction).Extents(); }
        internal override Vector3 ClosestPointOnShape(Vector3 p) { return Capsule.Of(this, center, radius, height, direction).Closest(p); }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            return Capsule.Of(this, center, radius, height, direction).Raycast(ray, maxDistance, out distance, out normal);
        }
    }

    // A capsule in world space: a core segment and a radius.
    struct Capsule
    {
        Vector3 p0, p1;
        float r;

        public static Capsule Of(Component owner, Vector3 center, float radius, float height, int dir)
        {
            Transform t = owner.transform;
            Vector3 s = t.lossyScale;
            Vector3 axis = t.rotation * (dir == 0 ? Vector3.right : dir == 1 ? Vector3.up : Vector3.forward);
            Capsule c = new Capsule();
            c.r = radius * Collider.MaxAbs(s[(dir + 1) % 3], s[(dir + 2) % 3]);
            float half = Math.Max(0f, height * Math.Abs(s[dir]) * 0.5f - c.r);
            Vector3 mid = t.TransformPoint(center);
            c.p0 = mid - axis * half;
            c.p1 = mid + axis * half;
            return c;
        }

        public Vector3 Extents()
        {
            Vector3 d = (p1 - p0) * 0.5f;
            return new Vector3(Math.Abs(d.x) + r, Math.Abs(d.y) + r, Math.Abs(d.z) + r);
        }

        public Vector3 Closest(Vector3 p)
        {
            Vector3 core = Collider.ClosestOnSegment(p, p0, p1), d = p - core;
            return d.sqrMagnitude <= r * r ? p : core + d.normalized * r;
        }

        // The first entry is the nearest of the entries into the two end spheres and the side.
        public bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if ((ray.origin - Collider.ClosestOnSegment(ray.origin, p0, p1)).sqrMagnitude <= r * r)
                return false;
            float best = float.PositiveInfinity, t;
            if (Collider.RaySphere(ray, p0, r, out t))
                best = t;
            if (Collider.RaySphere(ray, p1, r, out t))
                best = Math.Min(best, t);
            Vector3 ab = p1 - p0;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 a = ab / len, oc = ray.origin - p0;
                Vector3 dPerp = ray.direction - a * Vector3.Dot(ray.direction, a), ocPerp = oc - a * Vector3.Dot(oc, a);
                float qa = dPerp.sqrMagnitude, qb = Vector3.Dot(ocPerp, dPerp), qc = ocPerp.sqrMagnitude - r * r;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    t = (-qb - (float)Math.Sqrt(disc)) / qa;
                    float along = Vector3.Dot(oc + ray.direction * t, a);
                    if (t >= 0f && along >= 0f && along <= len)
                        best = Math.Min(best, t);
                }
            }
            if (best > maxDistance)
                return false;
            distance = best;
            Vector3 point = ray.GetPoint(best);
            normal = (point - Collider.ClosestOnSegment(point, p0, p1)).normalized;
            return true;
        }
    }

    // An upright capsule moved by Move, without collision response.
    public class CharacterController : Collider
    {
        /// <summary>
        /// Unity's CharacterController also has isGrounded, slopeLimit, stepOffset, skinWidth and
        /// SimpleMove; this stub has none of them.
        /// </summary>
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }

        internal override Vector3 WorldCenter() { return transform.TransformPoint(center); }
        internal override Vector3 WorldExtents() { return Capsule.Of(this, center, radius, height, 1).Extents(); }
        internal override Vector3 ClosestPointOnShape(Vector3 p) { return Capsule.Of(this, center, radius, height, 1).Closest(p); }

        internal override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            return Capsule.Of(this, center, radius, height, 1).Raycast(ray, maxDistance, out distance, out normal);
        }

        /// <summary>
        /// Here Move returns nothing and passes straight through other colliders; Unity's slides
        /// along them and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            // Velocity is the requested motion over Time.deltaTime, and zero when deltaTime is 0;
            // Unity's reports the movement actually made.
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
