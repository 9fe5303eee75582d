// Stand-in for Unity's Renderer (engine not available here).
namespace UnityEngine
{
    // Holds materials as Unity does: the shared ones, and per-renderer copies made on first
    // use of material/materials. A renderer without materials gets one default material.
    public class Renderer : Component
    {
        private Material[] m_Shared = new Material[0];
        private Material[] m_Instances;

        public Material material
        {
            get
            {
                Material[] mats = Instances();
                return mats.Length > 0 ? mats[0] : null;
            }
            set
            {
                Material[] mats = (Material[])Instances().Clone();
                mats[0] = value;
                m_Shared = (Material[])mats.Clone();
                m_Instances = mats;
            }
        }

        public Material[] materials
        {
            get { return (Material[])Instances().Clone(); }
            set
            {
                m_Shared = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instances = (Material[])m_Shared.Clone();
            }
        }

        private Material[] Instances()
        {
            if (m_Instances == null)
            {
                if (m_Shared.Length == 0)
                {
                    Material def = new Material(Shader.Find("Standard"));
                    def.name = "Default-Material";
                    m_Shared = new Material[] { def };
                }
                m_Instances = new Material[m_Shared.Length];
                for (int i = 0; i < m_Shared.Length; i++)
                {
                    m_Instances[i] = m_Shared[i] != null ? m_Shared[i].CloneInstance() : null;
                }
            }
            return m_Instances;
        }
    }
}
