// Stand-in for Unity's WaitForSeconds (engine not available here).
namespace UnityEngine
{
    /// <summary>Yielded from a coroutine: resumes once that many seconds of scaled time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}
