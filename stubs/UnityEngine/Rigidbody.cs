// Stand-in for the Unity engine's Rigidbody, ForceMode and CollisionDetectionMode. No physics step
// runs: a force changes the velocity the body keeps, and nothing moves the body.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

    public enum CollisionDetectionMode { ContinuousDynamic = 2 }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        // As Unity does within one physics step: Force acts for a fixed step, Impulse and Force are
        // divided by the mass. A kinematic body ignores forces.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // With no simulation the body never moves, so it is always at rest.
        public bool IsSleeping() { return true; }
    }
}
