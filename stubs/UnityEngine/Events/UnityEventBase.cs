// Stand-in for Unity's Events.UnityEventBase (engine not available here).
using System;

namespace UnityEngine.Events
{
    /// <summary>Base of the serializable events a script exposes for the scene to wire.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
    }
}
