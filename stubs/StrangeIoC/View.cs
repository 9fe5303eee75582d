// Replacement for StrangeIoC's mediation View (the library is not available here).
using strange.extensions.context.impl;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public interface IView
    {
    }
}

namespace strange.extensions.mediation.impl
{
    /// <summary>A MonoBehaviour that is injected from the first context when it wakes (or starts, if no context was there yet).</summary>
    public class View : MonoBehaviour, IView
    {
        public bool registeredWithContext { get; set; }

        protected virtual void Awake()
        {
            RegisterWithContext();
        }

        protected virtual void Start()
        {
            RegisterWithContext();
        }

        protected virtual void OnDestroy()
        {
        }

        private void RegisterWithContext()
        {
            if (registeredWithContext || Context.firstContext == null)
                return;
            registeredWithContext = true;
            Context.firstContext.AddView(this);
        }
    }
}
