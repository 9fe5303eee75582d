// Stand-in for Unity's script message dispatch (engine not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds and calls a script's message methods (Awake, Update, OnApplicationPause ...) by name,
    /// any access modifier, the most derived declaration first; exceptions are logged, as the
    /// Unity console does, so one faulty script does not stop the others.
    /// </summary>
    internal static class LifecycleMessages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Type[] s_Bool = { typeof(bool) };

        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, parameters, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static MethodInfo Lookup(Type type, string name, Type[] parameters)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Cache[type] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(name, out method))
            {
                method = FindMethod(type, name, parameters);
                methods[name] = method;
            }
            return method;
        }

        internal static bool Has(MonoBehaviour target, string name)
        {
            return Lookup(target.GetType(), name, Type.EmptyTypes) != null;
        }

        /// <summary>Calls the parameterless message; returns its result (Start may be a coroutine).</summary>
        internal static object Send(MonoBehaviour target, string name)
        {
            return Call(target, Lookup(target.GetType(), name, Type.EmptyTypes), null);
        }

        internal static void Send(MonoBehaviour target, string name, bool argument)
        {
            Call(target, Lookup(target.GetType(), name, s_Bool), new object[] { argument });
        }

        internal static object Call(object target, MethodInfo method, object[] arguments)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
