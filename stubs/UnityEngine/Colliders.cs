// Stand-in for the Unity engine's colliders (Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider, CharacterController) and the collision records (Collision, ContactPoint,
// ControllerColliderHit). They hold their shape; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The rigidbody on this object or the nearest parent holding one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // A box around the shape at the object's world position, scaled by the object's scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(LocalCenter),
                    Vector3.Scale(LocalSize, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public enum CollisionFlags { None = 0 }

    public class CharacterController : Collider
    {
        // Nothing blocks the move: the object goes the whole way.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            return CollisionFlags.None;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
    }
}
