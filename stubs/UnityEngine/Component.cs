// Stand-in for the Unity engine's Component: what every component reaches through its GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        // Unity 4 shortcut properties.
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
