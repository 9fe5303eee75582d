// Stand-in for Unity's Behaviour (engine not available here).
namespace UnityEngine
{
    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                OnEnabledChanged();
            }
        }

        internal bool isActiveAndEnabled
        {
            get { return m_Enabled && IsAlive && m_GameObject.activeInHierarchy; }
        }

        // MonoBehaviour sends OnEnable/OnDisable from here.
        internal virtual void OnEnabledChanged()
        {
        }
    }
}
