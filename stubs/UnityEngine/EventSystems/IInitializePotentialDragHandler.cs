// Stand-in for Unity's EventSystems.IInitializePotentialDragHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnInitializePotentialDrag when a drag may start (the pointer went down on it).</summary>
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
