// Replacement for StrangeIoC's signals (the library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace strange.extensions.signal.api
{
    public interface IBaseSignal
    {
    }
}

namespace strange.extensions.signal.impl
{
    using strange.extensions.signal.api;

    /// <summary>Keeps the listeners of one signal; a listener is added once, and AddOnce ones go after one dispatch.</summary>
    public class BaseSignal : IBaseSignal
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();
        private readonly List<Delegate> m_OnceListeners = new List<Delegate>();

        /// <summary>Called with the dispatch's arguments after the typed listeners: the command binder listens here.</summary>
        internal event Action<object[]> BaseListener;

        protected void Add(Delegate callback)
        {
            if (callback != null && !m_Listeners.Contains(callback))
                m_Listeners.Add(callback);
        }

        protected void AddOnceListener(Delegate callback)
        {
            if (callback != null && !m_OnceListeners.Contains(callback))
                m_OnceListeners.Add(callback);
        }

        protected void Remove(Delegate callback)
        {
            m_Listeners.Remove(callback);
            m_OnceListeners.Remove(callback);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
            m_OnceListeners.Clear();
        }

        protected void DispatchToAll(object[] args)
        {
            var listeners = new List<Delegate>(m_Listeners);
            var once = new List<Delegate>(m_OnceListeners);
            m_OnceListeners.Clear();
            listeners.AddRange(once);
            foreach (var listener in listeners)
            {
                try
                {
                    listener.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            var baseListener = BaseListener;
            if (baseListener != null)
                baseListener(args);
        }
    }

    /// <summary>
    /// Has no AddOnce, unlike StrangeIoC's argument-less Signal; among the signals here, only
    /// Signal&lt;T&gt; offers AddOnce.
    /// </summary>
    public class Signal : BaseSignal
    {
        public void AddListener(Action callback) { Add(callback); }
        public void RemoveListener(Action callback) { Remove(callback); }
        public void Dispatch() { DispatchToAll(new object[0]); }
    }

    public class Signal<T> : BaseSignal
    {
        public void AddListener(Action<T> callback) { Add(callback); }
        public void AddOnce(Action<T> callback) { AddOnceListener(callback); }
        public void RemoveListener(Action<T> callback) { Remove(callback); }
        public void Dispatch(T type1) { DispatchToAll(new object[] { type1 }); }
    }

    public class Signal<T1, T2> : BaseSignal
    {
        public void AddListener(Action<T1, T2> callback) { Add(callback); }
        public void RemoveListener(Action<T1, T2> callback) { Remove(callback); }
        public void Dispatch(T1 type1, T2 type2) { DispatchToAll(new object[] { type1, type2 }); }
    }

    /// <summary>
    /// Has only Dispatch, so only bound commands, through BaseListener, can hear it. StrangeIoC's
    /// three-argument signal also has AddListener, AddOnce and RemoveListener.
    /// </summary>
    public class Signal<T1, T2, T3> : BaseSignal
    {
        public void Dispatch(T1 type1, T2 type2, T3 type3) { DispatchToAll(new object[] { type1, type2, type3 }); }
    }

    public class Signal<T1, T2, T3, T4> : BaseSignal
    {
        public void AddListener(Action<T1, T2, T3, T4> callback) { Add(callback); }
        public void RemoveListener(Action<T1, T2, T3, T4> callback) { Remove(callback); }
        public void Dispatch(T1 type1, T2 type2, T3 type3, T4 type4) { DispatchToAll(new object[] { type1, type2, type3, type4 }); }
    }
}
