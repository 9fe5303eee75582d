// Stand-in for Unity's Coroutine (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A running routine of a MonoBehaviour. Yielding it from another coroutine waits until it
    /// ends. Nested IEnumerators are run in place (a stack), as Unity runs yielded enumerators.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
        }

        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Wait m_Wait;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal long m_YieldSerial;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }
    }
}
