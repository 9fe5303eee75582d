// Stand-in for the publisher's PSDK (its native SDK is not available here): a configuration with no experiment group, and an audience that keeps the birth year.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    /// <summary>The PSDK's entry point.</summary>
    public class PSDKMgr
    {
        private static PSDKMgr s_Instance;

        private readonly PsdkAudience m_Audience = new PsdkAudience();
        private readonly PsdkExternalConfiguration m_Configuration = new PsdkExternalConfiguration();

        public static PSDKMgr Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PSDKMgr();
                }
                return s_Instance;
            }
        }

        public IPsdkAudience GetAudience()
        {
            return m_Audience;
        }

        public PsdkExternalConfiguration GetExternalConfiguration()
        {
            return m_Configuration;
        }
    }
}

/// <summary>What the PSDK knows of the player.</summary>
public interface IPsdkAudience
{
    void SetBirthYear(int birthYear);
}

/// <summary>The audience: keeps the birth year in PlayerPrefs, as the SDK keeps it between sessions.</summary>
public class PsdkAudience : IPsdkAudience
{
    private const string BirthYearKey = "PsdkAudience.BirthYear";

    public void SetBirthYear(int birthYear)
    {
        PlayerPrefs.SetInt(BirthYearKey, birthYear);
        PlayerPrefs.Save();
    }

    /// <summary>For the host and tests: the birth year set, or 0 when none was.</summary>
    public int BirthYear
    {
        get { return PlayerPrefs.GetInt(BirthYearKey, 0); }
    }
}

/// <summary>The PSDK's remote configuration; none is fetched here, so it has no experiment group.</summary>
public class PsdkExternalConfiguration
{
    public string GetExperimentGroup()
    {
        return string.Empty;
    }
}
