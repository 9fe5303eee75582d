/*
 * Persists an unlock time and a popup-shown flag in the game record. It answers whether the daily
 * scene is unlocked and whether its popup may appear. The stored values are read once, when
 * Instance is first used. SaveTime starts a new lock and SetPopShowed marks the popup as seen.
 */
using System;
using UnityEngine;

public class DailySceneLockData
{
    /// <summary>
    /// The length of each lock in hours, which SaveTime adds to the current time.
    /// </summary>
    private const float CountDownTime = 1;

    private static DailySceneLockData _this;

    private DateTime m_UnlockTime;
    private bool m_PopShowed;

    private DailySceneLockData()
    {
        Init();
    }

    public static DailySceneLockData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new DailySceneLockData();
            }
            return _this;
        }
    }

    private void Init()
    {
        string time = GameMainController.Record.GetString("Personal_LockTime");
        m_PopShowed = GameMainController.Record.GetBool("Personal_LockTime_Showed");
        // On first run the stored time is one hour in the past, so IsReady is true at once and the
        // popup may show.
        if (string.IsNullOrEmpty(time))
        {
            // Saved with "G" and read back with DateTime.TryParse, both under the current culture,
            // to whole seconds. A string it cannot read counts as this first-run time.
            string nowTime = DateTime.Now.AddHours(-1).ToString("G");
            GameMainController.Record.SetData("Personal_LockTime", nowTime);
            GameMainController.Record.SetData("Personal_LockTime_Showed", false);
            time = nowTime;
            m_PopShowed = false;
        }
        if (!DateTime.TryParse(time, out m_UnlockTime))
        {
            m_UnlockTime = DateTime.Now.AddHours(-1);
        }
    }

    public DateTime GetTime()
    {
        return m_UnlockTime;
    }

    public void SaveTime()
    {
        m_UnlockTime = DateTime.Now.AddHours(CountDownTime);
        string unlockTime = m_UnlockTime.ToString("G");
        GameMainController.Record.SetData("Personal_LockTime", unlockTime);
        m_PopShowed = false;
        GameMainController.Record.SetData("Personal_LockTime_Showed", m_PopShowed);
    }

    public void SetPopShowed()
    {
        m_PopShowed = true;
        GameMainController.Record.SetData("Personal_LockTime_Showed", m_PopShowed);
    }

    /// <summary>
    /// True only when the popup has not been shown since the last SaveTime and the unlock time has
    /// passed.
    /// </summary>
    public bool GetPopEnable()
    {
        if (m_PopShowed)
        {
            return false;
        }

        if (IsReady())
        {
            return true;
        }
        return false;
    }

    public bool IsReady()
    {
        // The scene is ready once the unlock time is at or before now. For example, an unlock time
        // of 10:00 checked at 10:00:00 gives 0 seconds, which counts as ready.
        if ((m_UnlockTime - DateTime.Now).TotalSeconds > 0)
        {
            return false;
        }
        return true;
    }

    public TimeSpan GetTimeSpan()
    {
        return m_UnlockTime - DateTime.Now;
    }
}
