// Stand-in for the publisher framework's rate-us state record (the framework is not available here).
using LitJson;

/// <summary>
/// The saved rate-us state: points gathered, the never-show choice, the app version that last
/// reset the points, and when the prompt was last shown (round-trip text; empty for never).
/// </summary>
public class RateUsStateData : IStateData
{
    public int m_SatisfactionPoints = 0;
    public bool m_NeverShow = false;
    public string m_LastUpdateVersion = string.Empty;
    public string m_LastDisplayed = string.Empty;

    public string GetStateName()
    {
        return "rateUs";
    }

    public string ToLogString()
    {
        return "rateUs: " + JsonMapper.ToJson(this);
    }

    public IStateData Clone()
    {
        return new RateUsStateData
        {
            m_SatisfactionPoints = m_SatisfactionPoints,
            m_NeverShow = m_NeverShow,
            m_LastUpdateVersion = m_LastUpdateVersion,
            m_LastDisplayed = m_LastDisplayed
        };
    }
}
