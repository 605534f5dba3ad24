// Stand-in for the Unity engine's Transform: the hierarchy (parent, children, Find by name or path)
// and local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        // Setting the parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == null) parent = null; // a destroyed parent is no parent
            if (ReferenceEquals(parent, m_Parent)) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = null;
            if (parent != null) parent.AttachRaw(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.RefreshTree(gameObject);
        }

        internal void AttachRaw(Transform child)
        {
            child.m_Parent = this;
            m_Children.Add(child);
        }

        public int childCount { get { return m_Children.Count; } }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, unlike
        /// Unity, which throws UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>
        /// Enumerates a copy of the children, so a child detached during the loop is still visited,
        /// unlike Unity, whose enumerator reads the live list by index and so skips the next child.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        // A direct child by name, or a path of names separated by '/'; inactive children too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_Children)
                    if (!c.m_Destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
