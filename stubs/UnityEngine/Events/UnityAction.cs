// Stand-in for Unity's Events.UnityAction (engine not available here).
namespace UnityEngine.Events
{
    /// <summary>A listener of a UnityEvent.</summary>
    public delegate void UnityAction();
}
