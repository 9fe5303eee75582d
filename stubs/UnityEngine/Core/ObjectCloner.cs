// Stand-in for Unity's object cloning and serialized-field defaults (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate and the serializer's part in creating scripts, done by reflection:
    /// - a script's serialized fields are its public and [SerializeField] fields of serializable
    ///   types (primitives, enums, strings, engine types, UnityEngine.Object references,
    ///   [Serializable] classes and structs, arrays and List&lt;T&gt; of those), as in Unity;
    /// - engine components copy all their state;
    /// - a clone's references to objects inside the cloned hierarchy point at the clones, other
    ///   references are kept; arrays, lists and [Serializable] classes are copied, not shared.
    /// </summary>
    internal static class ObjectCloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;
        private static readonly Assembly s_CoreLibrary = typeof(object).Assembly;

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            if (go != null)
            {
                return CloneHierarchy(go, NewMap());
            }
            Component component = original as Component;
            if (component != null)
            {
                Dictionary<object, object> map = NewMap();
                CloneHierarchy(component.gameObject, map);
                return (Object)map[component];
            }
            return CloneAsset(original);
        }

        private static Dictionary<object, object> NewMap()
        {
            return new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        // The clone is built inactive, filled, then activated: Awake/OnEnable see the copied fields.
        private static GameObject CloneHierarchy(GameObject original, Dictionary<object, object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            if (original.m_ActiveSelf)
            {
                root.SetActive(true);
            }
            return root;
        }

        private static GameObject Build(GameObject original, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(original.name);
            go.m_ActiveSelf = parent != null && original.m_ActiveSelf;
            go.tag = original.tag;
            go.layer = original.layer;
            if (original.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            map[original] = go;
            map[original.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(original.transform, go.transform));
            foreach (Component c in original.m_Components.ToArray())
            {
                if (c is Transform || !c.IsAlive)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Transform child in original.transform.m_Children.ToArray())
            {
                Build(child.m_GameObject, go.transform, map, pairs);
            }
            return go;
        }

        // An asset (material, texture ...): its copy constructor if it has one, else a field copy
        // that owns its own collections.
        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            ConstructorInfo copyConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { type }, null);
            Object clone;
            if (copyConstructor != null)
            {
                clone = (Object)copyConstructor.Invoke(new object[] { original });
            }
            else
            {
                clone = original.MemberwiseCopy();
                CopyFields(clone, clone, NewMap(), 0);
            }
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.IsLiteral || IsNonSerialized(field) || (!engine && !IsSerialized(field)))
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate || depth >= MaxDepth)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (t.Assembly == s_CoreLibrary)
            {
                // Other collections an engine component holds (a dictionary, a set): a copy of its own.
                if (t.IsGenericType && value is IEnumerable)
                {
                    try
                    {
                        return Activator.CreateInstance(t, value);
                    }
                    catch (MissingMethodException)
                    {
                        return value;
                    }
                }
                return value;
            }
            if (t.Assembly == s_Engine || IsMarkedSerializable(t))
            {
                object copy = NewInstance(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        private static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // [NonSerialized] and [Serializable] as metadata flags (what Unity's serializer reads).
#pragma warning disable SYSLIB0050
        private static bool IsNonSerialized(FieldInfo field)
        {
            return (field.Attributes & FieldAttributes.NotSerialized) != 0;
        }

        private static bool IsMarkedSerializable(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }
#pragma warning restore SYSLIB0050

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && !IsNonSerialized(field)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericParameter)
            {
                return false;
            }
            // Nested containers pass this test because only the element type is checked: int[][],
            // List<int>[] and List<List<int>> all count as serialized in this stub, unlike Unity,
            // which serializes no nested container types.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == s_Engine)
            {
                return true;
            }
            if (t.Assembly == s_CoreLibrary || t.IsAbstract)
            {
                return false;
            }
            return IsMarkedSerializable(t);
        }

        /// <summary>
        /// As the serializer does for a script it creates: serialized fields left null get a value
        /// (strings "", empty arrays and lists, new [Serializable] objects), so a script the host
        /// or a test builds sees what a scene-loaded one would.
        /// </summary>
        internal static void FillSerializedDefaults(object target)
        {
            FillSerializedDefaults(target, 0);
        }

        private static void FillSerializedDefaults(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != s_Engine && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    object value = DefaultFor(field.FieldType, depth);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return string.Empty;
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t);
            }
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || depth >= 7 || t.IsAbstract
                || t.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object value;
            try
            {
                value = Activator.CreateInstance(t);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            FillSerializedDefaults(value, depth + 1);
            return value;
        }
    }
}
