// Replacement for StrangeIoC's contexts (the library is not available here).
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    public interface IContext
    {
    }
}

namespace strange.extensions.context.impl
{
    public class Context : IContext
    {
        /// <summary>The first context made; views that wake are injected from it.</summary>
        public static Context firstContext;

        public MonoBehaviour contextView { get; set; }

        /// <summary>
        /// Only records the view and the first context. StrangeIoC's constructor also runs the
        /// startup sequence (core components, bindings, launch) unless told not to, and nothing
        /// here does that.
        /// </summary>
        public Context(MonoBehaviour view)
        {
            if (firstContext == null)
                firstContext = this;
            contextView = view;
        }

        public virtual void AddView(object view)
        {
        }

        /// <summary>Called when the context's view goes: the context is no longer the first one.</summary>
        public virtual void OnRemove()
        {
            if (firstContext == this)
                firstContext = null;
        }
    }

    public class CrossContext : Context
    {
        private readonly InjectionBinder m_InjectionBinder = new InjectionBinder();

        public CrossContext(MonoBehaviour view) : base(view)
        {
        }

        public ICrossContextInjectionBinder injectionBinder
        {
            get { return m_InjectionBinder; }
        }

        public override void AddView(object view)
        {
            injectionBinder.injector.Inject(view);
        }
    }

    public class MVCSContext : CrossContext
    {
        private readonly SignalCommandBinder m_CommandBinder;

        public MVCSContext(MonoBehaviour view) : base(view)
        {
            m_CommandBinder = new SignalCommandBinder((InjectionBinder)injectionBinder);
        }

        public ICommandBinder commandBinder
        {
            get { return m_CommandBinder; }
        }
    }
}
