// Stand-in for Unity's SceneManagement.Scene (engine not available here).
namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene (only its name: no scene content exists here).</summary>
    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name ?? string.Empty; }
        }
    }
}
