using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's analytics events, sent to the framework's analytics service. Event parameters are
/// given as alternating names and values ("Source_Scene", "DU", ...). "With launch info" adds the
/// session number and the minutes played so far. Timed events send their length in seconds when
/// they end.
/// </summary>
public static class CCFlurry
{
    private static readonly Dictionary<string, float> m_TimerStarts = new Dictionary<string, float>();

    #region Events
    public static void Count(string eventName, params object[] parameters)
    {
        Send(eventName, ToParams(parameters));
    }

    public static void CountWithLuanchInfo(string eventName, params object[] parameters)
    {
        Dictionary<string, string> eventParams = ToParams(parameters);
        AddLaunchInfo(eventParams);
        Send(eventName, eventParams);
    }

    /// <summary>
    /// One entry into a scene, with the number of scene entries so far.
    /// </summary>
    public static void CountSceneEntry(GameSceneID sceneID)
    {
        CountWithLuanchInfo("Scene_Entered", "Scene", SceneName(sceneID), "Entries", CCBehavior.EntriesCount);
    }

    /// <summary>
    /// A purchase made from a store, with the scene it was made in.
    /// </summary>
    public static void OnPurchase(GameSceneID sceneID, CCStoreType storeType)
    {
        CountWithLuanchInfo("Purchase_Completed", "Scene", SceneName(sceneID), "Store", storeType.ToString());
    }

    public static void RewardedVideosImpression(string rvKey)
    {
        CountRewardedVideo("Rewarded_Videos_Impression", rvKey);
    }

    public static void RewardedVideosNotImpression(string rvKey)
    {
        CountRewardedVideo("Rewarded_Videos_Not_Impression", rvKey);
    }

    public static void RewardedVideosClicked(string rvKey)
    {
        CountRewardedVideo("Rewarded_Videos_Clicked", rvKey);
    }

    private static void CountRewardedVideo(string eventName, string rvKey)
    {
        CountWithLuanchInfo(eventName, "Item", rvKey, "Scene", SceneName(TabTale.Zenmenia.GameData.Instance.CurSceneID));
    }
    #endregion

    #region Timed events
    /// <summary>
    /// Starts timing the event; a second start before its end starts it again.
    /// </summary>
    public static void TimeStart(string eventName)
    {
        m_TimerStarts[eventName] = Time.unscaledTime;
    }

    /// <summary>
    /// Sends the timed event with "Duration" in whole seconds since its start. An event that was
    /// not started sends nothing.
    /// </summary>
    public static void TimeEnd(string eventName)
    {
        float start;
        if (!m_TimerStarts.TryGetValue(eventName, out start))
        {
            return;
        }
        m_TimerStarts.Remove(eventName);
        int seconds = Mathf.CeilToInt(Time.unscaledTime - start);
        CountWithLuanchInfo(eventName, "Duration", seconds);
    }

    /// <summary>
    /// The timed event of a visit to the scene, apart for while it is locked and unlocked, e.g.
    /// "DU_Locked_Duration".
    /// </summary>
    public static string GetSceneDurationKey(GameSceneID sceneID, bool sceneLocked)
    {
        return string.Format("{0}_{1}_Duration", SceneName(sceneID), sceneLocked ? "Locked" : "Unlocked");
    }

    /// <summary>
    /// The timed event of a visit to a screen that is not a scene, e.g. "Ranking_Duration".
    /// </summary>
    public static string GetSceneDurationKey(string screenName)
    {
        return screenName + "_Duration";
    }
    #endregion

    /// <summary>
    /// The scene's name in analytics ("DU", "Prom", ...).
    /// </summary>
    public static string SceneName(GameSceneID sceneID)
    {
        return sceneID.GetFlurrySceneName();
    }

    // Names and values alternate; a name without a value gets an empty one.
    private static Dictionary<string, string> ToParams(object[] parameters)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        if (parameters == null)
        {
            return eventParams;
        }
        for (int i = 0; i < parameters.Length; i += 2)
        {
            string key = parameters[i] != null ? parameters[i].ToString() : "null";
            object value = i + 1 < parameters.Length ? parameters[i + 1] : string.Empty;
            eventParams[key] = value != null ? value.ToString() : "null";
        }
        return eventParams;
    }

    private static void AddLaunchInfo(Dictionary<string, string> eventParams)
    {
        eventParams["Session"] = CCBehavior.SessionNumber.ToString();
        if (CCBehavior.Instance != null)
        {
            eventParams["Duration_Played"] = CCBehavior.GameDuration.ToString();
        }
    }

    private static void Send(string eventName, Dictionary<string, string> eventParams)
    {
        IAnalyticsService service = CCTool.GetInstance<IAnalyticsService>();
        if (service == null)
        {
            Debug.Log("CCFlurry: no analytics service for " + eventName);
            return;
        }
        service.LogEvent(eventName, eventParams);
    }
}
