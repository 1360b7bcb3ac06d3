// Stand-in for UnityEngine.Physics, RaycastHit, Collision and QueryTriggerInteraction: queries against the live colliders and the fixed step with its trigger and collision messages.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unity's UseGlobal member (value 0) is absent here, and every query below defaults to
    /// Collide, so triggers are hit unless the caller passes Ignore. Unity's queries default to
    /// UseGlobal, which follows Physics.queriesHitTriggers.
    /// </summary>
    public enum QueryTriggerInteraction { Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        private Collider hitCollider;
        private Vector3 hitPoint, hitNormal;
        private float hitDistance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            hitCollider = collider; hitPoint = point; hitNormal = normal; hitDistance = distance;
        }

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get { return hitPoint; } }
        public Vector3 normal { get { return hitNormal; } }
        public float distance { get { return hitDistance; } }
        public Transform transform
        {
            get
            {
                if (hitCollider == null) return null;
                Rigidbody body = hitCollider.attachedRigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    /// <summary>
    /// This holds only the other collider. The contact points, impulse and relative velocity that
    /// Unity's Collision carries are not here, and each message gets a new instance.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public Transform transform { get { Rigidbody body = collider.attachedRigidbody; return body != null ? body.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public static partial class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
        private const float ContactSkin = 0.01f;

        private class Contact
        {
            public Collider a, b;
            public bool trigger, seen;
        }

        private static readonly List<Collider> colliders = new List<Collider>();
        private static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<Contact> contacts = new List<Contact>();
        private static readonly Dictionary<Collider, HashSet<Collider>> ignored = new Dictionary<Collider, HashSet<Collider>>(ReferenceEqualityComparer.Instance);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static Physics() { Engine.physicsStep = Step; }

        internal static void Register(Collider c) { if (!colliders.Contains(c)) colliders.Add(c); Engine.physicsStep = Step; }
        internal static void Register(Rigidbody b) { if (!bodies.Contains(b)) bodies.Add(b); Engine.physicsStep = Step; }

        // ---------------- queries ----------------
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            return Overlapping(position, radius, layerMask, queryTriggerInteraction).ToArray();
        }
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Collide)
        {
            List<Collider> found = Overlapping(position, radius, layerMask, queryTriggerInteraction);
            int count = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            Ignore(collider1, collider2, ignore);
            Ignore(collider2, collider1, ignore);
        }
        private static void Ignore(Collider a, Collider b, bool ignore)
        {
            if (!ignored.TryGetValue(a, out HashSet<Collider> set))
            {
                if (!ignore) return;
                ignored[a] = set = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
            }
            if (ignore) set.Add(b); else set.Remove(b);
        }
        private static bool Ignored(Collider a, Collider b) { return ignored.TryGetValue(a, out HashSet<Collider> set) && set.Contains(b); }

        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            bool hit = colliderA.WorldShape(positionA, rotationA).Penetrate(colliderB.WorldShape(positionB, rotationB), 0f, out direction, out distance) && distance > 0f;
            if (!hit) { direction = Vector3.zero; distance = 0f; }
            return hit;
        }

        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            foreach (Collider c in colliders.ToArray())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore)) yield return c;
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default(RaycastHit);
            float length = direction.magnitude;
            if (length < 1e-9f) return false;
            Vector3 dir = direction / length;
            bool found = false;
            foreach (Collider c in Candidates(layerMask, query))
            {
                Shape s = c.WorldShape();
                Vector3 m = s.center - origin;
                float along = Vector3.Dot(m, dir), reach = s.Reach + radius;
                if (along < -reach || along > maxDistance + reach || (m - dir * along).sqrMagnitude > reach * reach) continue;
                if (!s.Raycast(origin, dir, radius, out float t, out Vector3 n) || t > maxDistance || found && t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit(c, origin + dir * t - n * radius, n, t);
                found = true;
            }
            return found;
        }

        private static List<Collider> Overlapping(Vector3 position, float radius, int layerMask, QueryTriggerInteraction query)
        {
            Shape probe = Shape.Capsule(position, position, radius);
            List<(Collider c, float depth)> found = new List<(Collider, float)>();
            foreach (Collider c in Candidates(layerMask, query))
                if (c.WorldShape().Penetrate(probe, 0f, out Vector3 n, out float depth)) found.Add((c, depth));
            found.Sort((x, y) => y.depth.CompareTo(x.depth));
            return found.ConvertAll(f => f.c);
        }

        // ---------------- the fixed step ----------------
        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody b in bodies.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Integrate(dt);

            foreach (Collider c in colliders.FindAll(c => c.destroyed)) ignored.Remove(c);
            colliders.RemoveAll(c => c.destroyed);
            // colliders with a body first, so that pairs of two static colliders are never tested
            List<Collider> live = colliders.FindAll(c => c.Live && HasBody(c));
            int moving = live.Count;
            live.AddRange(colliders.FindAll(c => c.Live && !HasBody(c)));
            Shape[] shapes = live.ConvertAll(c => c.WorldShape()).ToArray();

            foreach (Contact k in contacts) k.seen = false;
            for (int i = 0; i < moving; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((shapes[i].center - shapes[j].center).sqrMagnitude <= Square(shapes[i].Reach + shapes[j].Reach + ContactSkin))
                        TestPair(live[i], live[j], ref shapes[i], ref shapes[j]);

            foreach (Contact k in contacts.ToArray())
            {
                if (k.seen) continue;
                contacts.Remove(k);
                string message = k.trigger ? "OnTriggerExit" : "OnCollisionExit";
                Tell(k.a, message, k.trigger ? k.b : new Collision(k.b));
                Tell(k.b, message, k.trigger ? k.a : new Collision(k.a));
            }
        }

        private static float Square(float f) { return f * f; }
        private static bool HasBody(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }
        private static bool Dynamic(Rigidbody b) { return b != null && !b.isKinematic; }

        private static void TestPair(Collider a, Collider b, ref Shape sa, ref Shape sb)
        {
            if (!a.Live || !b.Live || a.gameObject == b.gameObject || Ignored(a, b)) return;
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (ra != null && (ra == rb || !ra.detectCollisions) || rb != null && !rb.detectCollisions) return;
            bool trigger = a.isTrigger || b.isTrigger;
            if (!trigger && !Dynamic(ra) && !Dynamic(rb)) return;

            Contact contact = contacts.Find(k => ReferenceEquals(k.a, a) && ReferenceEquals(k.b, b) || ReferenceEquals(k.a, b) && ReferenceEquals(k.b, a));
            float margin = contact != null && !trigger ? ContactSkin : 0f;
            if (!sa.Penetrate(sb, margin, out Vector3 normal, out float depth)) return;

            // The overlap is removed by moving the dynamic bodies straight out along the normal,
            // split half and half when both are dynamic. Mass, bounciness and the other body's
            // velocity play no part, unlike in Unity's solver.
            if (!trigger && depth > 0f)
            {
                float share = Dynamic(ra) && Dynamic(rb) ? 0.5f : 1f;
                if (Dynamic(ra)) { ra.PushOut(normal, depth * share); sa = a.WorldShape(); }
                if (Dynamic(rb)) { rb.PushOut(-normal, depth * share); sb = b.WorldShape(); }
            }
            if (contact != null)
            {
                contact.seen = true;
                Tell(a, trigger ? "OnTriggerStay" : "OnCollisionStay", trigger ? b : new Collision(b));
                Tell(b, trigger ? "OnTriggerStay" : "OnCollisionStay", trigger ? a : new Collision(a));
                return;
            }
            contacts.Add(new Contact { a = a, b = b, trigger = trigger, seen = true });
            if (trigger)
            {
                Tell(a, "OnTriggerEnter", b);
                Tell(b, "OnTriggerEnter", a);
            }
            else
            {
                Tell(a, "OnCollisionEnter", new Collision(b));
                Tell(b, "OnCollisionEnter", new Collision(a));
            }
        }

        // To the scripts on the collider's object and on its rigidbody's object (disabled scripts too, as Unity does).
        private static void Tell(Collider self, string message, object argument)
        {
            if (self.destroyed) return;
            Deliver(self.gameObject, message, argument);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Deliver(body.gameObject, message, argument);
        }

        private static void Deliver(GameObject go, string message, object argument)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb) Engine.Send(mb, message, new[] { argument });
        }
    }
}
