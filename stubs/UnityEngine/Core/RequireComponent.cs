// Stand-in for Unity's RequireComponent (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>AddComponent adds the required components first when the GameObject lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
