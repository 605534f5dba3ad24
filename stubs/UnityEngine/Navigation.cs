// Stand-in for the Unity engine's NavMeshAgent, NavMesh and NavMeshPath. There is no baked mesh:
// all ground is open, every point can be reached in a straight line, and an agent walks straight
// toward its destination at its speed, stopping within its stopping distance.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete }

    // Every path found is complete: all ground is open.
    public class NavMeshPath
    {
        public NavMeshPathStatus status { get { return NavMeshPathStatus.PathComplete; } }
    }

    public static class NavMesh
    {
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public float stoppingDistance { get; set; }

        // Setting a destination starts the agent walking, also after Stop().
        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { m_Destination = value; m_HasPath = true; }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, -1, path);
        }

        public void Move(Vector3 offset) { transform.position = transform.position + offset; }

        public void Stop() { m_HasPath = false; }

        // Each frame: a step of speed * deltaTime toward the destination, turning to face the way walked.
        internal override void EngineFrame()
        {
            if (!m_HasPath) return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1E-4f) return;
            float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            Vector3 dir = to / dist;
            transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1E-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
