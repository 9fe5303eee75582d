// Stand-in for Unity's EventSystems.IBeginDragHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnBeginDrag when a drag starts.</summary>
    public interface IBeginDragHandler : IEventSystemHandler
    {
    }
}
