// Stand-in for Unity's EventSystems.IEndDragHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnEndDrag when a drag ends.</summary>
    public interface IEndDragHandler : IEventSystemHandler
    {
    }
}
