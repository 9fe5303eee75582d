// Stand-in for Unity's EventSystems.IPointerClickHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnPointerClick when the pointer is pressed and released on it.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
