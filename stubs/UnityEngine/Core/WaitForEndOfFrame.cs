// Stand-in for Unity's WaitForEndOfFrame (engine not available here).
namespace UnityEngine
{
    /// <summary>Yielded from a coroutine: resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
