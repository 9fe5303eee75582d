// Stand-in for Unity UI's Selectable (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Base of the interactive controls (here only InputField).
    public class Selectable : UIBehaviour
    {
    }
}
