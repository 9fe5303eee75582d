// Stand-in for Unity's Animation (legacy animation component; engine not available here).
namespace UnityEngine
{
    // Nothing is animated. The component records which clip plays: a clip plays from Play or
    // CrossFade until Stop, or, unless it loops or clamps forever, until its length has passed on
    // Time.time.
    public class Animation : Behaviour
    {
        private bool m_PlayAutomatically = true;
        private string m_Playing;
        private AnimationClip m_PlayingClip;
        private float m_PlayStart;

        public AnimationClip clip { get; set; }

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// Only the default clip is found in this stub, unlike Unity, which looks up any clip the
        /// component holds by that name.
        /// </summary>
        public AnimationClip GetClip(string name)
        {
            if (clip != null && clip.name == name)
            {
                return clip;
            }
            return null;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            return Begin(clip.name, clip);
        }

        public bool Play(string animation)
        {
            AnimationClip found = GetClip(animation);
            if (found == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            return Begin(animation, found);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            // fadeLength is ignored and the clip starts at once, unlike Unity, which blends into
            // it over fadeLength seconds.
            Play(animation);
        }

        public void Stop()
        {
            m_Playing = null;
            m_PlayingClip = null;
        }

        public bool IsPlaying(string name)
        {
            if (m_Playing == null || m_Playing != name)
            {
                return false;
            }
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
            {
                return true;
            }
            if (Time.time - m_PlayStart > m_PlayingClip.length)
            {
                Stop();
                return false;
            }
            return true;
        }

        private bool Begin(string name, AnimationClip playing)
        {
            m_Playing = name;
            m_PlayingClip = playing;
            m_PlayStart = Time.time;
            return true;
        }
    }
}
