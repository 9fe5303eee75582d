// Stand-in for Unity's Transform (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale in a parent chain. Local values are stored; world values are
    /// the parents' translate-rotate-scale applied in turn, as in Unity.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves this transform under parent (null: to the root). With worldPositionStays the world
        /// position, rotation and (approximately, as lossyScale) scale are kept.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children.");
                    return;
                }
            }
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            bool keptOnLoad = root.m_GameObject.m_DontDestroyOnLoad;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else
            {
                // A new root stays in the scene it was in.
                go.m_DontDestroyOnLoad = keptOnLoad;
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(SafeDivide(worldScale.x, parentScale.x),
                    SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
            }

            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive)
            {
                PlayerLoopDriver.HierarchyActiveChanged(go, nowActive);
            }
        }

        /// <summary>
        /// Internal in this stub, so only code in the same assembly can read it, whereas Unity's
        /// Transform.root is public.
        /// </summary>
        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                // Out-of-range indexes throw ArgumentOutOfRangeException in this stub, whereas
                // Unity throws a UnityException with this same message.
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return m_Children[index];
        }

        /// <summary>Finds a child by name; a path "a/b/c" walks down through children (inactive ones too).</summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>Old name of Find.</summary>
        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub, whereas Unity reorders a root
            // object among the root objects of its scene.
            if (m_Parent == null)
            {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            index = Math.Max(0, Math.Min(index, siblings.Count));
            siblings.Insert(index, this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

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

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        // World scale as the product of the scales up the chain (rotation ignored, as Unity's lossyScale).
        internal Vector3 lossyScale
        {
            // Internal in this stub, whereas Unity's lossyScale is public, so code outside this
            // assembly cannot read it here.
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                {
                    s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                }
                return s;
            }
        }

        /// <summary>Rotates by Euler angles in degrees around the local axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
        }

        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position);
            }
        }

        /// <summary>Turns the forward axis towards the point, with the world up as up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude < 1E-10f)
            {
                return;
            }
            rotation = Quaternion.LookRotation(direction);
        }

        /// <summary>Local point to world space.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 scaled = new Vector3(position.x * m_LocalScale.x, position.y * m_LocalScale.y, position.z * m_LocalScale.z);
            Vector3 v = m_LocalRotation * scaled + m_LocalPosition;
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        /// <summary>World point to local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(SafeDivide(v.x, m_LocalScale.x), SafeDivide(v.y, m_LocalScale.y), SafeDivide(v.z, m_LocalScale.z));
        }

        private static float SafeDivide(float a, float b)
        {
            return Math.Abs(b) < 1E-12f ? 0f : a / b;
        }

        /// <summary>The direct children, in sibling order.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }
    }
}
