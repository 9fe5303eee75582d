// Replacement for the publisher framework's GameView base view (the framework is not available here).
using strange.extensions.mediation.impl;

namespace TabTale
{
    /// <summary>
    /// The game's base view. When the context has injected it, OnRegister runs (by default it adds
    /// the listeners); when it is destroyed after that, RemoveListeners and OnUnRegister run.
    /// </summary>
    public class GameView : View
    {
        private bool m_Registered;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected override void OnDestroy()
        {
            if (m_Registered)
            {
                m_Registered = false;
                RemoveListeners();
                OnUnRegister();
            }
            base.OnDestroy();
        }

        [PostConstruct]
        private void OnInjected()
        {
            m_Registered = true;
            OnRegister();
        }

        protected virtual void OnRegister()
        {
            AddListeners();
        }

        protected virtual void OnUnRegister()
        {
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
