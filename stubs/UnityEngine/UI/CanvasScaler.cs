// Stand-in for Unity UI's CanvasScaler (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Marks the canvas root the code looks up; no scaling happens here.
    public class CanvasScaler : UIBehaviour
    {
    }
}
