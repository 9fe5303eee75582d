// Stand-in for Unity UI's MaskableGraphic (engine not available here).
namespace UnityEngine.UI
{
    // No masking happens here; the class keeps Unity's hierarchy of graphics.
    public class MaskableGraphic : Graphic
    {
    }
}
