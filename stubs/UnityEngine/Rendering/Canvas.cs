// Stand-in for Unity's Canvas (engine not available here).
namespace UnityEngine
{
    // Marks the root of a UI tree; nothing is drawn here.
    public class Canvas : Behaviour
    {
    }
}
