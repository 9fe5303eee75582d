// Stand-in for Unity's Texture (engine not available here).
namespace UnityEngine
{
    public class Texture : Object
    {
        private FilterMode m_FilterMode = FilterMode.Bilinear;

        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }
    }
}
