// Stand-in for Unity's SerializeField (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as serialized: Instantiate copies it, as a public field.</summary>
    public sealed class SerializeField : Attribute
    {
    }
}
