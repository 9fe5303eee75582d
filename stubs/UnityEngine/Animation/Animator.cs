// Stand-in for Unity's Animator (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // No controller state machine runs here. The animator keeps its float parameters (bools and
    // triggers drive no transition, so they are dropped), and its current state is the one last
    // given to Play; that state's normalized time grows by one per second of Time.time (every
    // state counts as one second long).
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private string m_State = string.Empty;
        private float m_StateStart;
        private float m_StartNormalizedTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName ?? string.Empty;
            m_StateStart = Time.time;
            m_StartNormalizedTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
        }

        // No blending here: the state changes at once, from its start.
        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            Play(stateName, 0, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, m_StartNormalizedTime + (Time.time - m_StateStart));
        }

        // No transition reads triggers or bools here, so setting them changes nothing.
        public void SetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float f;
            return m_Floats.TryGetValue(name, out f) ? f : 0f;
        }
    }
}
