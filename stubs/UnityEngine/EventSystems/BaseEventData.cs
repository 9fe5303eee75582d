// Stand-in for Unity's EventSystems.BaseEventData (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Event data that belongs to an EventSystem.</summary>
    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
