// Stand-in for Unity's EventSystems.AbstractEventData (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the data passed with UI events.</summary>
    public abstract class AbstractEventData
    {
    }
}
