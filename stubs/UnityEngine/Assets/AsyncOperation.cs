// Stand-in for Unity's AsyncOperation (engine not available here).
namespace UnityEngine
{
    // What Resources.UnloadUnusedAssets returns; that work is finished at once here.
    public class AsyncOperation : YieldInstruction
    {
    }
}
