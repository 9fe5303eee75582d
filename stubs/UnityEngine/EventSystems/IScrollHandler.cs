// Stand-in for Unity's EventSystems.IScrollHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnScroll when the scroll wheel turns over it.</summary>
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
