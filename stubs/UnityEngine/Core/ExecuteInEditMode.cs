// Stand-in for Unity's ExecuteInEditMode (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>Lets a script run in the editor too; there is no editor here, so it changes nothing.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
