// Stand-in for Unity's Object (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. As in Unity, a destroyed object compares equal to null
    /// (overloaded ==, != and the implicit bool), while the C# reference stays valid.
    /// </summary>
    public class Object
    {
        [NonSerialized] private static int s_NextInstanceID;
        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = string.Empty;

        public Object()
        {
            m_InstanceID = --s_NextInstanceID;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        // A component's name is its GameObject's name, as in Unity.
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? string.Empty; }

        internal bool IsAlive { get { return !m_Destroyed; } }

        // A field-by-field copy with its own identity (assets are cloned from this).
        internal Object MemberwiseCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = --s_NextInstanceID;
            copy.m_Destroyed = false;
            return copy;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !(exists == null);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object t seconds (scaled time) from now, at the end of that frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            PlayerLoopDriver.QueueDestroy(obj, t);
        }

        /// <summary>Old name of Destroy.</summary>
        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Keeps a root GameObject (and its hierarchy) alive across level loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component && target)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        /// <summary>First active loaded object of type T (components on active GameObjects).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in FindActive(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in FindActive(typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        private static IEnumerable<Object> FindActive(Type type)
        {
            foreach (GameObject go in PlayerLoopDriver.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.IsAlive && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>
        /// Clones the object. A GameObject (or a component's GameObject) is cloned with its whole
        /// hierarchy and components; references inside the hierarchy point at the clones.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return ObjectCloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }
    }
}
