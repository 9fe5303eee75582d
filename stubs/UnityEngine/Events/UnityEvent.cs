// Stand-in for Unity's Events.UnityEvent (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// An event without arguments. In Unity the scene wires its listeners in the inspector; here
    /// the host or a test adds them with AddListener.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        public void RemoveListener(UnityAction call)
        {
            m_Listeners.Remove(call);
        }

        /// <summary>Calls every listener in the order added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }
}
