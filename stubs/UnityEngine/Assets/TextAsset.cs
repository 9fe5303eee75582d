// Stand-in for Unity's TextAsset (engine not available here).
namespace UnityEngine
{
    // The game's text files are not here, so Resources.Load gives none unless one was registered
    // with Resources.RegisterPrefab.
    public class TextAsset : Object
    {
        private readonly string m_Text = string.Empty;

        public string text { get { return m_Text; } }
    }
}
