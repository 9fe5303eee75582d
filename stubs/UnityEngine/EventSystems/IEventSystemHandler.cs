// Stand-in for Unity's EventSystems.IEventSystemHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the interfaces through which the event system sends UI events to components.</summary>
    public interface IEventSystemHandler
    {
    }
}
