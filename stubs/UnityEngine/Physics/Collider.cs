// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and CharacterController: shapes placed by their Transform.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Each collider gives Physics a world shape from its Transform's pose and lossyScale; a plain
    /// Collider counts as a point, and CharacterController has no skin width, step offset or Move.
    /// </summary>
    public class Collider : Component
    {
        private bool enabledFlag = true;

        public bool isTrigger;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; if (value && gameObject.activeInHierarchy) Physics.Register(this); }
        }
        public Rigidbody attachedRigidbody { get { return owner == null ? null : gameObject.GetComponentInParent<Rigidbody>(); } }

        internal bool Live { get { return !destroyed && enabledFlag && owner != null && gameObject.activeInHierarchy; } }
        internal override void EngineEnabled() { Physics.Register(this); }

        internal Physics.Shape WorldShape() { return WorldShape(transform.position, transform.rotation); }
        internal virtual Physics.Shape WorldShape(Vector3 position, Quaternion rotation) { return Physics.Shape.Capsule(position, position, 0f); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Physics.Shape WorldShape(Vector3 position, Quaternion rotation)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = Vector3.Scale(size, s) * 0.5f;
            return Physics.Shape.Box(position + rotation * Vector3.Scale(center, s), rotation, new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Physics.Shape WorldShape(Vector3 position, Quaternion rotation)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = position + rotation * Vector3.Scale(center, s);
            return Physics.Shape.Capsule(c, c, radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Physics.Shape WorldShape(Vector3 position, Quaternion rotation)
        {
            return Physics.Shape.Capsule(position, rotation, transform.lossyScale, center, radius, height, direction);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Physics.Shape WorldShape(Vector3 position, Quaternion rotation)
        {
            return Physics.Shape.Capsule(position, rotation, transform.lossyScale, center, radius, height, 1);
        }
    }
}
