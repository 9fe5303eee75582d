// Stand-in for Unity's EventSystems.IPointerDownHandler (engine not available here).
namespace UnityEngine.EventSystems
{
    /// <summary>Receives OnPointerDown when the pointer goes down on it.</summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
    }
}
