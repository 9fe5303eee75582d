// Stand-in for Unity's AnimatorStateInfo (engine not available here).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }

        // Matches the state's name, or its full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null)
            {
                return false;
            }
            return m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name);
        }
    }
}
