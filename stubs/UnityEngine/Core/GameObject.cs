// Stand-in for Unity's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A node of the in-memory scene: a name, a tag, a layer, an active flag, a Transform and a
    /// list of components. Lifecycle messages follow activation as in Unity.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] internal bool m_Activating;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            PlayerLoopDriver.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
            // other value.
            set { m_Layer = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any tag is stored here, with null or empty becoming "Untagged"; Unity instead throws
            // for a tag that is not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        /// <summary>Active itself and every parent active.</summary>
        internal bool activeInHierarchy
        {
            // Unity's activeInHierarchy is public, but here it is internal, so game scripts cannot
            // read it.
            get
            {
                if (m_Destroyed)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Activates or deactivates the object. When that changes whether the hierarchy below is
        /// active, its behaviours get Awake/OnEnable or OnDisable (and lose their coroutines).
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            // As in Unity, an object's own Awake/OnEnable/OnDisable cannot toggle it again.
            if (m_Activating)
            {
                Debug.LogError("GameObject is already being activated or deactivated.");
                return;
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                PlayerLoopDriver.HierarchyActiveChanged(this, after);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (m_Destroyed)
            {
                // Unity throws MissingReferenceException for a destroyed object; this stub throws
                // InvalidOperationException instead.
                throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed.");
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a concrete component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform))
                {
                    return transform;
                }
                return ReplaceTransform((Transform)Activator.CreateInstance(type, true));
            }
            AddRequiredComponents(type);

            Component c = (Component)Activator.CreateInstance(type, true);
            ObjectCloner.FillSerializedDefaults(c);
            AttachComponent(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
            {
                mb.BecameActive();
            }
            return c;
        }

        /// <summary>Adds a component without any lifecycle call (used while cloning).</summary>
        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                PlayerLoopDriver.RegisterBehaviour(mb);
            }
        }

        // [RequireComponent] as in Unity; UI components and canvases live on a RectTransform.
        private void AddRequiredComponents(Type type)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each [RequireComponent] is added here, while Unity adds
                // every type the attribute names (it takes up to three).
                Type required = ((RequireComponent)a).m_Type0;
                if (required != null && GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            bool ui = (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && type.Namespace == "UnityEngine.UI")
                || typeof(Canvas).IsAssignableFrom(type);
            if (ui && !(transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
        }

        // As Unity does when a RectTransform is added: it takes the Transform's place.
        private Transform ReplaceTransform(Transform replacement)
        {
            Transform old = transform;
            replacement.m_GameObject = this;
            replacement.m_LocalPosition = old.m_LocalPosition;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = replacement;
            }
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in replacement.m_Children)
            {
                child.m_Parent = replacement;
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[0] = replacement;
            return replacement;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (c.IsAlive && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>Calls the method of that name, of any access, that takes the value on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && c.IsAlive)
                {
                    // The method is looked up by the value's runtime type, and value.GetType()
                    // throws NullReferenceException on a null value here, whereas Unity accepts
                    // null as the argument.
                    LifecycleMessages.Call(c, LifecycleMessages.FindMethod(c.GetType(), methodName, new[] { value.GetType() }), new[] { value });
                }
            }
        }

        /// <summary>Depth first over this object and its children; only active objects unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return FindInChildren<T>(this, includeInactive);
        }

        private static T FindInChildren<T>(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return default(T);
            }
            T found = go.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                found = FindInChildren<T>(child.m_GameObject, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>This object and its parents; only active objects.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c.IsAlive && c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                CollectInChildren(child.m_GameObject, includeInactive, result);
            }
        }

        /// <summary>
        /// Finds an active GameObject by name. A name with '/' is a path through the hierarchy;
        /// a leading '/' means the first part is a root object.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in PlayerLoopDriver.AllGameObjects())
                {
                    if (go.name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool rootOnly = name.StartsWith("/", StringComparison.Ordinal);
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? string.Empty : path.Substring(slash + 1);
            foreach (GameObject go in PlayerLoopDriver.AllGameObjects())
            {
                if (go.name != first || (rootOnly && go.transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }

        /// <summary>First active GameObject with the tag.</summary>
        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoopDriver.AllGameObjects())
            {
                // An unknown tag just gives null here, while Unity throws for a tag that is not
                // defined in the tag list.
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
