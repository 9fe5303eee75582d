// Stand-in for Unity's YieldInstruction (engine not available here).
namespace UnityEngine
{
    /// <summary>Base of the values a coroutine yields to wait for something.</summary>
    public class YieldInstruction
    {
    }
}
