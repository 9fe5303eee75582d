// Stand-in for Unity's EventSystems.IDragHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnDrag when the pointer moves while dragging.</summary>
    public interface IDragHandler : IEventSystemHandler
    {
    }
}
