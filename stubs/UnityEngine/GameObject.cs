// Stand-in for the Unity engine's GameObject: name, tag, layer, active state, components, the Unity 4
// shortcut properties, GameObject.Find and SendMessage (by name, private methods too).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // An asset (a Resources placeholder, a copy being built) is outside the scene: no messages,
        // not found by Find.
        internal bool m_Asset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = (Transform)AddComponentRaw(typeof(Transform));
            if (!asset) Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check is made, so any number is stored; Unity logs an error for a layer outside
        /// 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType);
            if (!m_Asset)
            {
                if (c is Behaviour) Engine.s_Behaviours.Add((Behaviour)c);
                if (c is Behaviour) Engine.UpdateState((Behaviour)c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Puts a copy built by Instantiate into the scene: Awake and OnEnable run once all is copied.
        internal void MakeLive()
        {
            foreach (GameObject g in SelfAndDescendants())
            {
                g.m_Asset = false;
                Engine.s_Objects.Add(g);
                foreach (Component c in g.m_Components)
                    if (c is Behaviour) Engine.s_Behaviours.Add((Behaviour)c);
            }
            Engine.RefreshTree(this);
        }

        internal List<GameObject> SelfAndDescendants()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform t in list[i].m_Transform.m_Children) list.Add(t.gameObject);
            return list;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        internal List<Component> ComponentsInChildren(Type type, bool includeInactive, bool firstOnly)
        {
            var found = new List<Component>();
            var stack = new List<GameObject> { this };
            while (stack.Count > 0)
            {
                GameObject g = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        if (firstOnly) return found;
                    }
                List<Transform> ch = g.m_Transform.m_Children;
                for (int i = ch.Count - 1; i >= 0; i--) stack.Add(ch[i].gameObject);
            }
            return found;
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> l = ComponentsInChildren(type, false, true);
            return l.Count > 0 ? l[0] : null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return ComponentsInChildren(typeof(T), includeInactive, false).ConvertAll(c => (T)c).ToArray();
        }

        // Unity 4 shortcut properties.
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // Active objects only. A name holding '/' is a path: from a root object when it starts with
        // '/', otherwise from any object named like its first part.
        public static GameObject Find(string name)
        {
            string rest = null;
            bool fromRoot = name.StartsWith("/");
            if (fromRoot) name = name.Substring(1);
            int slash = name.IndexOf('/');
            if (slash >= 0) { rest = name.Substring(slash + 1); name = name.Substring(0, slash); }
            foreach (GameObject g in Engine.s_Objects)
            {
                if (g.m_Destroyed || g.name != name || !g.activeInHierarchy) continue;
                if (fromRoot && g.m_Transform.m_Parent != null) continue;
                if (rest == null) return g;
                Transform t = g.m_Transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options, false); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }

        void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (c is MonoBehaviour && !c.m_Destroyed && Engine.Send((MonoBehaviour)c, methodName, value, hasValue))
                        received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
