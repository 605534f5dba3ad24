// Stand-in for the Unity engine's UnityEngine.Object: names, instance ids, "fake null" for destroyed
// objects, Destroy at the end of the frame, and Instantiate, which copies a GameObject, its children
// and its components' field values, references inside the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal bool m_Destroyed;

        public virtual string name { get; set; } = "";

        public int GetInstanceID() { return m_Id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // Components of that type on active objects in the scene.
        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindAll(type);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }

        /// <summary>
        /// Only components are collected, so a search for GameObject itself finds nothing here,
        /// unlike Unity, where FindObjectsOfType(typeof(GameObject)) returns the active scene
        /// objects.
        /// </summary>
        static List<Object> FindAll(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject g in Engine.s_Objects)
                if (!g.m_Destroyed && g.activeInHierarchy)
                    foreach (Component c in g.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            return found;
        }

        // Destroyed at the end of the current frame (the next one when called between frames).
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (!Engine.s_Pending.Contains(obj)) Engine.s_Pending.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            Engine.DestroyNow(obj);
        }

        // Level loads destroy nothing here (Application.LoadLevelAsync loads nothing), so every object
        // already survives them.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_NextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = place ? position : src.transform.position;
            root.transform.localRotation = place ? rotation : src.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            root.MakeLive();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.m_LocalPosition = src.transform.m_LocalPosition;
            go.transform.m_LocalRotation = src.transform.m_LocalRotation;
            go.transform.m_LocalScale = src.transform.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = go.AddComponentRaw(c.GetType());
                if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
                go.transform.AttachRaw(CloneTree(child.gameObject, map).transform);
            return go;
        }

        // Game scripts: the fields Unity serializes (public, not [NonSerialized], of a serializable
        // type). The engine's own stand-in components: all their fields, as the engine copies its
        // native state. The bookkeeping of Object/Component/Behaviour/MonoBehaviour is not copied.
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The IsPublic test also skips private fields marked [SerializeField], so a
                    // clone keeps their initial values here, unlike Unity, which copies them.
                    if (!engine && (!f.IsPublic || f.IsNotSerialized || f.IsInitOnly)) continue;
                    if (!Copyable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct counts as copyable here, while Unity copies a custom struct only when it
            // is marked [Serializable]; nested arrays and lists also pass the recursion below,
            // though Unity serializes neither.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null reference to a serializable class stays null in the copy here, whereas
            // Unity's serializer gives the clone a new instance of that class.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            if (v is Array)
            {
                var a = (Array)v;
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (v is IList)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (depth >= 7) return null; // Unity's serialization depth limit
            object n;
            try { n = Activator.CreateInstance(v.GetType(), true); }
            catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(v.GetType()); }
            CopyFields(v, n, v.GetType(), map, depth + 1);
            return n;
        }
    }
}
