// Stand-in for Unity UI's InputField (engine not available here).
namespace UnityEngine.UI
{
    // No keyboard here: the field holds its text and is never focused.
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public bool isFocused { get { return false; } }
    }
}
