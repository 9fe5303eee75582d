using UnityEngine;

/// <summary>
/// One character clip: the animator state to play, the sound that goes with it (empty for none)
/// and how it wraps. A Loop clip never finishes; any other clip finishes when it reaches its end.
/// </summary>
public class CCAnimationData
{
    private string m_AnimName;
    private string m_SoundName;
    private WrapMode m_WrapMode;

    public CCAnimationData(string animName, string soundName = "", WrapMode wrapMode = WrapMode.ClampForever)
    {
        m_AnimName = animName;
        m_SoundName = soundName ?? string.Empty;
        m_WrapMode = wrapMode;
    }

    public string AnimName
    {
        get { return m_AnimName; }
    }

    public string SoundName
    {
        get { return m_SoundName; }
    }

    public WrapMode mWrapMode
    {
        get { return m_WrapMode; }
    }

    public override string ToString()
    {
        return m_AnimName;
    }
}
