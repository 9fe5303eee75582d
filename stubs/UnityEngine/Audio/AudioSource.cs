// Stand-in for Unity's AudioSource (engine not available here).
namespace UnityEngine
{
    // Nothing is heard. The source keeps its play state on Time.unscaledTime: after Play it plays
    // until Stop or Pause, or, unless it loops, until the clip's length has passed.
    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Start;      // unscaled time at which the clip position was 0
        private float m_Position;   // clip position while not playing

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused)
                {
                    return false;
                }
                if (!loop && (clip == null || Time.unscaledTime - m_Start > clip.length))
                {
                    m_Playing = false;
                    m_Position = 0f;
                    return false;
                }
                return true;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return m_Position;
                }
                float t = Time.unscaledTime - m_Start;
                if (loop && clip != null && clip.length > 0f)
                {
                    t %= clip.length;
                }
                return t;
            }
            set
            {
                if (m_Playing && !m_Paused)
                {
                    m_Start = Time.unscaledTime - value;
                }
                else
                {
                    m_Position = value;
                }
            }
        }

        // Starts from the current position (0 after Stop or the end of the clip).
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Start = Time.unscaledTime - m_Position;
            m_Position = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                m_Position = time;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (m_Playing && m_Paused)
            {
                m_Paused = false;
                m_Start = Time.unscaledTime - m_Position;
                m_Position = 0f;
            }
        }
    }
}
