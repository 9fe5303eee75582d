// Stand-in for Unity's RuntimeAnimatorController (engine not available here).
namespace UnityEngine
{
    // An animator controller asset; no state machine exists here, only its name.
    public class RuntimeAnimatorController : Object
    {
    }
}
