// Replacement for StrangeIoC's injection binder and injector (the library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.injector.api
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message) { }
    }

    public interface IInjectionBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding ToSingleton();
        IInjectionBinding ToValue(object o);
        IInjectionBinding CrossContext();
    }

    public interface IInjectionBinder
    {
        IInjector injector { get; }
        IInjectionBinding Bind<T>();
        void Unbind<T>();
        T GetInstance<T>();
    }

    public interface ICrossContextInjectionBinder : IInjectionBinder
    {
    }

    public interface IInjector
    {
        /// <summary>Fills the [Inject] members of the target and calls its [PostConstruct] methods, once per object.</summary>
        object Inject(object target);
    }
}

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        internal readonly Type key;
        internal Type concrete;
        internal bool singleton;
        internal bool hasValue;
        internal object value;

        public InjectionBinding(Type key)
        {
            this.key = key;
            concrete = key;
        }

        public IInjectionBinding To<T>()
        {
            concrete = typeof(T);
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            singleton = true;
            return this;
        }

        public IInjectionBinding ToValue(object o)
        {
            hasValue = true;
            value = o;
            return this;
        }

        /// <summary>Shares the binding with the other contexts; with one context in the game there is nothing to share.</summary>
        public IInjectionBinding CrossContext()
        {
            return this;
        }
    }

    public class Injector : IInjector
    {
        private readonly InjectionBinder m_Binder;
        private readonly ConditionalWeakTable<object, object> m_Injected = new ConditionalWeakTable<object, object>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public Injector(InjectionBinder binder)
        {
            m_Binder = binder;
        }

        public object Inject(object target)
        {
            return Inject(target, null);
        }

        /// <summary>As Inject; an [Inject] member whose type one of the given values has takes that value (a signal's arguments for its command).</summary>
        public object Inject(object target, object[] supplied)
        {
            if (target == null)
                return null;
            object mark;
            if (m_Injected.TryGetValue(target, out mark))
                return target;
            m_Injected.Add(target, target);
            var postConstructs = new List<MethodInfo>();
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var property in type.GetProperties(Members))
                {
                    if (property.IsDefined(typeof(Inject), true) && property.CanWrite)
                        property.SetValue(target, Resolve(property.PropertyType, supplied, target));
                }
                foreach (var field in type.GetFields(Members))
                {
                    if (field.IsDefined(typeof(Inject), true))
                        field.SetValue(target, Resolve(field.FieldType, supplied, target));
                }
                foreach (var method in type.GetMethods(Members))
                {
                    if (method.IsDefined(typeof(PostConstruct), true))
                        postConstructs.Insert(0, method);
                }
            }
            foreach (var method in postConstructs)
            {
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return target;
        }

        private object Resolve(Type type, object[] supplied, object target)
        {
            if (supplied != null)
            {
                foreach (var value in supplied)
                {
                    if (value != null && value.GetType() == type)
                        return value;
                }
                foreach (var value in supplied)
                {
                    if (value != null && type.IsInstanceOfType(value))
                        return value;
                }
            }
            if (!m_Binder.HasBinding(type))
                throw new InjectionException("Nothing is bound to " + type.FullName + ", which " + target.GetType().FullName + " injects.");
            return m_Binder.GetInstance(type);
        }
    }

    public class InjectionBinder : ICrossContextInjectionBinder
    {
        private readonly Dictionary<Type, List<InjectionBinding>> m_Bindings = new Dictionary<Type, List<InjectionBinding>>();
        private readonly Injector m_Injector;

        public InjectionBinder()
        {
            m_Injector = new Injector(this);
        }

        public IInjector injector
        {
            get { return m_Injector; }
        }

        public IInjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        /// <summary>Adds a binding; a second binding of the same key is a conflict that shows when the key is resolved.</summary>
        public IInjectionBinding Bind(Type key)
        {
            List<InjectionBinding> list;
            if (!m_Bindings.TryGetValue(key, out list))
            {
                list = new List<InjectionBinding>();
                m_Bindings[key] = list;
            }
            var binding = new InjectionBinding(key);
            list.Add(binding);
            return binding;
        }

        public void Unbind<T>()
        {
            Unbind(typeof(T));
        }

        public void Unbind(Type key)
        {
            m_Bindings.Remove(key);
        }

        public bool HasBinding(Type key)
        {
            return m_Bindings.ContainsKey(key);
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type key)
        {
            List<InjectionBinding> list;
            if (!m_Bindings.TryGetValue(key, out list) || list.Count == 0)
                throw new InjectionException("Nothing is bound to " + key.FullName + ".");
            if (list.Count > 1)
                throw new InjectionException("Binding conflict: " + key.FullName + " is bound twice.");
            var binding = list[0];
            if (binding.hasValue)
                return m_Injector.Inject(binding.value);
            if (binding.singleton && binding.value != null)
                return binding.value;
            // Needs a public parameterless constructor on the concrete type. StrangeIoC can
            // instead inject constructor parameters, picking the [Construct] constructor or else
            // the one with the fewest parameters.
            var instance = Activator.CreateInstance(binding.concrete);
            if (binding.singleton)
                binding.value = instance;
            return m_Injector.Inject(instance);
        }
    }
}

/// <summary>The framework's ReBind: drops any earlier binding of the key, then binds it anew.</summary>
public static class ICrossContextInjectionBinderExtensions
{
    public static IInjectionBinding ReBind<T>(this ICrossContextInjectionBinder _this)
    {
        _this.Unbind<T>();
        return _this.Bind<T>();
    }
}
