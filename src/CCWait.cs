/*
 * Yield instruction that waits a given span of unscaled time, so it keeps counting when
 * Time.timeScale is zero.
 */
using System.Collections;

public class CCWait : IEnumerator
{
    public CCWait(float time) { m_end = UnityEngine.Time.unscaledTime + time; }

    public object Current { get { return MoveNext(); } }
    public bool MoveNext() { return UnityEngine.Time.unscaledTime < m_end; }
    public void Reset() { m_end = 0.0f; }

    private float m_end;
};
