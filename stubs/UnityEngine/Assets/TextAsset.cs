// Stand-in for Unity's TextAsset (engine not available here).
namespace UnityEngine
{
    // The game's text files are not here, so Resources.Load gives none; the constructor (Unity's
    // own) lets the host and tests make one and register it with Resources.RegisterPrefab.
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        public string text { get { return m_Text; } }
    }
}
