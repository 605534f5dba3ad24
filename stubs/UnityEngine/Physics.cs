// Stand-in for the Unity engine's Physics: no physics world is simulated, so casts hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static float sleepVelocity = 0.14f;
        public static float sleepAngularVelocity = 0.14f;

        /// <summary>
        /// Every overload leaves hitInfo at its default, with a null collider, and returns false
        /// whatever the ray, distance or layer mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
