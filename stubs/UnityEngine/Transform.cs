// Stand-in for UnityEngine.Transform: position, rotation, scale and the parent / child tree, world values computed from the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return m_localPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            m_localPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotation, while Unity derives
            // lossyScale from the world matrix; for example, a child turned 90° about z under a
            // parent scaled (2, 1, 1) gives (2, 1, 1) here but (1, 2, 1) in Unity.
            get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, m_localRotation, m_localScale);
                return (object)m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return (object)m_parent == null ? local : m_parent.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = (object)m_parent == null ? point : m_parent.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(m_localRotation) * (local - localPosition), m_localScale);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        static Vector3 DivideScale(Vector3 v, Vector3 scale)
        {
            return new Vector3(scale.x != 0f ? v.x / scale.x : 0f, scale.y != 0f ? v.y / scale.y : 0f, scale.z != 0f ? v.z / scale.z : 0f);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform node = this;
                while ((object)node.m_parent != null)
                    node = node.m_parent;
                return node;
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == m_parent)
                return;
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Console.Error.WriteLine("Cannot make " + name + " a child of its own descendant " + parent.name);
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Unlink();
            m_parent = parent;
            if ((object)parent != null)
                parent.m_children.Add(this);
            else
                PlayerLoop.AddRoot(go);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                m_localScale = (object)parent == null ? worldScale : DivideScale(worldScale, parent.lossyScale);
            }
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
                PlayerLoop.Activate(go);
            else if (wasActive && !isActive)
                PlayerLoop.Deactivate(go);
        }

        internal void Unlink()
        {
            if ((object)m_parent != null)
                m_parent.m_children.Remove(this);
            else
                PlayerLoop.RemoveRoot(gameObject);
            m_parent = null;
        }

        internal void Link(Transform parent)
        {
            m_parent = parent;
            parent.m_children.Add(this);
        }

        internal void ReplaceWith(Transform replacement)
        {
            replacement.m_localRotation = m_localRotation;
            replacement.m_localScale = m_localScale;
            replacement.m_parent = m_parent;
            replacement.m_gameObject = m_gameObject;
            replacement.localPosition = localPosition;
            if ((object)m_parent != null)
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = replacement;
            foreach (Transform child in m_children)
                child.m_parent = replacement;
            replacement.m_children.AddRange(m_children);
            m_children.Clear();
            m_gameObject.m_components[0] = replacement;
            m_destroyed = true;
        }

        List<Transform> Siblings(out List<GameObject> roots)
        {
            roots = (object)m_parent == null ? PlayerLoop.s_roots : null;
            return (object)m_parent != null ? m_parent.m_children : null;
        }

        public int GetSiblingIndex()
        {
            List<Transform> siblings = Siblings(out List<GameObject> roots);
            return siblings != null ? siblings.IndexOf(this) : Math.Max(0, roots.IndexOf(gameObject));
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings(out List<GameObject> roots);
            if (siblings != null)
            {
                siblings.Remove(this);
                siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
            }
            else if (roots.Remove(gameObject))
            {
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), gameObject);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here; Unity
            // throws a UnityException saying the child is out of bounds.
            return m_children[index];
        }

        public Transform Find(string name)
        {
            Transform node = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in node.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                    return null;
                node = next;
            }
            return node;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform node = this; (object)node != null; node = node.m_parent)
            {
                if ((object)node == parent)
                    return true;
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
                yield return m_children[i];
        }
    }
}
