// Stand-in for Unity UI's InputField (engine not available here).
namespace UnityEngine.UI
{
    // No keyboard here: the field holds its text, and is focused between ActivateInputField and
    // DeactivateInputField (Unity's calls; here also how the host or a test plays the user's tap).
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;
        private bool m_Focused;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public bool isFocused { get { return m_Focused; } }

        public void ActivateInputField()
        {
            m_Focused = true;
        }

        public void DeactivateInputField()
        {
            m_Focused = false;
        }
    }
}
