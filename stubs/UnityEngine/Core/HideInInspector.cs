// Stand-in for Unity's HideInInspector (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>Hides a member in the editor's inspector; a field stays serialized. Any member may carry it, as in Unity.</summary>
    public sealed class HideInInspector : Attribute
    {
    }
}
