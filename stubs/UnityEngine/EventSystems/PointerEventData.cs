// Stand-in for Unity's EventSystems.PointerEventData (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>A pointer (mouse or touch) event: where it is and how far it moved since the last event, in screen pixels.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }
}
