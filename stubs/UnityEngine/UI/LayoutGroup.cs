// Stand-in for Unity UI's LayoutGroup (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // No layout pass runs here; the group keeps its settings.
    public class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }
}
