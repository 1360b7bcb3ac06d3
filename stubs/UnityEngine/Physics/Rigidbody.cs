// Stand-in for UnityEngine.Rigidbody and its enums: velocity, gravity, forces, drag and constraints, integrated by the physics step.
namespace UnityEngine
{
    // Unity's values: bits 1-3 freeze the position axes, bits 4-6 the rotation axes.
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionDetectionMode { Discrete = 0, ContinuousSpeculative = 3 }

    public class Rigidbody : Component
    {
        private const float MaxAngularVelocity = 7f, Friction = 0.6f;

        private Vector3 linearVelocity, spin, pendingVelocity, pendingSpin;
        private Vector3? movePosition;
        private Quaternion? moveRotation;
        private bool kinematic, asleep;

        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;
        /// <summary>
        /// The step never reads this field, so every body moves without continuous collision
        /// detection whatever this is set to.
        /// </summary>
        public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;

        public Vector3 velocity { get { return linearVelocity; } set { linearVelocity = value; asleep = false; } }
        public Vector3 angularVelocity { get { return spin; } set { spin = value; asleep = false; } }
        public bool isKinematic { get { return kinematic; } set { kinematic = value; asleep = false; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void Sleep() { asleep = true; linearVelocity = spin = Vector3.zero; pendingVelocity = pendingSpin = Vector3.zero; }
        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rot) { moveRotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pendingVelocity += Change(force, mode); asleep = false; }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingSpin += Change(torque, mode); asleep = false; }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((distance > 1e-6f ? away / distance : Vector3.up) * explosionForce * falloff, mode);
        }

        private Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        internal override void EngineEnabled() { Physics.Register(this); }

        internal void Integrate(float dt)
        {
            if (movePosition.HasValue) { transform.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { transform.rotation = moveRotation.Value; moveRotation = null; }
            // Nothing here puts a body to sleep on its own. A sleeping body wakes only through the
            // setters and the Add calls, not when something hits it. Unity sleeps slow bodies and
            // wakes them on contact.
            if (kinematic || asleep) { pendingVelocity = pendingSpin = Vector3.zero; return; }
            if (useGravity) linearVelocity += Physics.gravity * dt;
            linearVelocity = (linearVelocity + pendingVelocity) * (1f / (1f + drag * dt));
            spin = (spin + pendingSpin) * (1f / (1f + angularDrag * dt));
            pendingVelocity = pendingSpin = Vector3.zero;
            if (spin.magnitude > MaxAngularVelocity) spin = spin.normalized * MaxAngularVelocity;
            int c = (int)constraints;
            if ((c & 2) != 0) linearVelocity.x = 0f;
            if ((c & 4) != 0) linearVelocity.y = 0f;
            if ((c & 8) != 0) linearVelocity.z = 0f;
            if ((c & 16) != 0) spin.x = 0f;
            if ((c & 32) != 0) spin.y = 0f;
            if ((c & 64) != 0) spin.z = 0f;
            transform.position += linearVelocity * dt;
            float angle = spin.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, spin.normalized) * transform.rotation;
        }

        // Stops the motion into the surface; friction then takes off as much sliding speed as the stopped speed times its coefficient.
        internal void PushOut(Vector3 normal, float depth)
        {
            transform.position += normal * depth;
            float into = Vector3.Dot(linearVelocity, normal);
            if (into >= 0f) return;
            linearVelocity -= normal * into;
            float slide = linearVelocity.magnitude;
            if (slide > 0f) linearVelocity *= Mathf.Max(0f, slide + Friction * into) / slide;
        }
    }
}
