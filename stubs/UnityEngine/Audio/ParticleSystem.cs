// Stand-in for Unity's ParticleSystem (engine not available here).
namespace UnityEngine
{
    // No particles are made; the system records whether it plays. Play and Stop act on the child
    // systems too, as Unity's do by default.
    public class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            m_Playing = true;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_Playing = true;
            }
        }

        public void Stop()
        {
            m_Playing = false;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_Playing = false;
            }
        }

        // Unity fast-forwards by t seconds and leaves the systems paused; with no particles here
        // only the pause shows.
        public void Simulate(float t)
        {
            m_Playing = false;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_Playing = false;
            }
        }
    }
}
