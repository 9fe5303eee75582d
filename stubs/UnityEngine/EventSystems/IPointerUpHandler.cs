// Stand-in for Unity's EventSystems.IPointerUpHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnPointerUp when the pointer goes up after going down on it.</summary>
    public interface IPointerUpHandler : IEventSystemHandler
    {
    }
}
