/*
 * Keeps play counters, guide flags and the current scene-entry label in static fields so any code
 * can read them without a reference to this GameView. Start publishes the component as Instance,
 * starts a coroutine that adds one to the injected record's DurationTime every 60 seconds, and
 * runs Init. Init increments the launch count and loads the stored counters and guide flags into
 * the statics. After that, SetSceneState, AddEntriesCount and the two guide setters update the
 * static copies and write each new value through GameMainController.Record. The file also gives
 * each scene-enter event a string name and declares a tooltip signal.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using System.Collections;

public class CCBehavior :TabTale.GameView
{
    /// <summary>
    /// Stays at this value until SetSceneState first runs.
    /// </summary>
    private static string m_SceneStateName="None";

    private static string m_SceneEntryEvent = SceneEnterEventType.From_Other.GetName();
    /// <summary>
    /// Assigned in Start and null before then, so Instance and GameDuration are only usable once a
    /// component has started.
    /// </summary>
    private static CCBehavior _this;
    /// <summary>
    /// Injected through the [Inject] attribute; Init and the duration coroutine both read it, so
    /// injection must be complete by Start.
    /// </summary>
    [Inject]
    public TabTale.Zenmenia.GameRecordStateModel m_record { get; set; }

    public static CCBehavior Instance 
    {
        get { return _this; }
    }

    /// <summary>
    /// Returns the record's DurationTime, which RecodeDuration raises by one every 60 seconds while
    /// this component runs.
    /// </summary>
    public static int GameDuration
    {
        get
        {
            return Instance.m_record.DurationTime;
        }
    }



    /// <summary>
    /// Launch count including the current run, set once by Init.
    /// </summary>
    private static int m_GameLuanchTimes;

    public static int SessionNumber 
    {
        get
        {
            return m_GameLuanchTimes;
        }
    }

    //私有局部变量
    private static int m_DoneNumber;
    public static int DoneNumber { get { return m_DoneNumber; } }

    private static int m_EntriesCount;
    public static int EntriesCount { get { return m_EntriesCount; } }
    private static bool m_FirstFlowFinished;
    public static bool FirstFlowFinished
    {
        get
        {
            return m_FirstFlowFinished;
        }
    }

    /// <summary>
    /// Only the first call changes and persists the flag; later calls find it already true and
    /// write nothing.
    /// </summary>
    public static void SetFirstGuideFinished()
    {
        if (!FirstFlowFinished)
        {
            m_FirstFlowFinished = true;
            GameMainController.Record.SetData(PlayerKey.UB_FirstGuideResult, m_FirstFlowFinished);
        }
    }
    private static bool m_EditFlowFinished;
    public static bool EditFlowFinished
    {
        get
        {
            return m_EditFlowFinished;
        }

    }
    /// <summary>
    /// Same one-time pattern as SetFirstGuideFinished, for the edit guide flag.
    /// </summary>
    public static void SetEditGuideFinished()
    {
        if (!m_EditFlowFinished)
        {
            m_EditFlowFinished = true;
            GameMainController.Record.SetData(PlayerKey.UB_Edit_FirstGuideResult, m_EditFlowFinished);

        }
    }
    /// <summary>
    /// Reached only from SetSceneState on a Done click; each call raises the total by one and saves
    /// the new value.
    /// </summary>
    private static void AddDoneNumber()
    {
        m_DoneNumber++;
        GameMainController.Record.SetData(PlayerKey.UB_DoneNumber, m_DoneNumber);
    }
    public static void AddEntriesCount()
    {
        m_EntriesCount++;
        GameMainController.Record.SetData(PlayerKey.UB_EntriesCount, m_EntriesCount);
    }

    protected override void Start()
    {
        base.Start();
        _this = this;
        // Started before Init runs; the first increment comes 60 seconds later and repeats for as
        // long as Unity keeps this component's coroutines running.
        StartCoroutine(RecodeDuration());
        
        Init();
        
    }
    private IEnumerator RecodeDuration()
    {

        while (true)
        {
            yield return new WaitForSeconds(60);
            {

                m_record.DurationTime += 1;
            }

        }
    }

    private void Init()
    {
        // Adds one to the stored count and saves it back, so a stored 4 becomes 5 for this run and
        // the next launch reads 5.
        m_GameLuanchTimes = this.m_record.GetInt(PlayerKey.UB_LuanchTimes);

        m_GameLuanchTimes++;
        this.m_record.SetData(PlayerKey.UB_LuanchTimes, m_GameLuanchTimes);
        m_DoneNumber = this.m_record.GetInt(PlayerKey.UB_DoneNumber);
        m_EntriesCount = this.m_record.GetInt(PlayerKey.UB_EntriesCount);
        m_FirstFlowFinished = this.m_record.GetBool(PlayerKey.UB_FirstGuideResult);
        m_EditFlowFinished = this.m_record.GetBool(PlayerKey.UB_Edit_FirstGuideResult);
    }

    public static string sceneEnterEvent
    {
        get { return m_SceneEntryEvent; }
    }
    public static string sceneStateName
    {
        get { return m_SceneStateName; }
    }

    /// <summary>
    /// Builds the scene label from the entry event and the scene id. From_Other returns early with
    /// only the scene's flurry name, or map_wedding_album for MyWeddingAlbum, and no lock suffix.
    /// Every other event appends _locked or _unlocked based on StoreData. A Done click also raises
    /// DoneNumber before the label is built.
    /// </summary>
    public static void SetSceneState(SceneEnterEventType _event, GameSceneID _id)
    {
        if (_event== SceneEnterEventType.From_Done_Click)
        {
            AddDoneNumber();
        }
        m_SceneEntryEvent = _event.GetName();
        var islocked =StoreData.Instance.IsSceneLocked(_id);
        if (_event == SceneEnterEventType.From_Other)
        {
            if (_id == GameSceneID.MyWeddingAlbum)
            {
                m_SceneStateName = "map_wedding_album";
            }
            else
            {
                m_SceneStateName = _id.GetFlurrySceneName();
            }
            return;
        }
        // For example, a non-Other event on a locked scene whose flurry name is park gives
        // park_locked; a Done click there before the first guide is finished becomes
        // 1_park_locked, and 2_park_locked after it is finished.
        m_SceneStateName = string.Format("{0}_{1}", _id.GetFlurrySceneName(), islocked ? "locked" : "unlocked");

        if (_event == SceneEnterEventType.From_Done_Click)
        {
            if (!FirstFlowFinished)
            {
                m_SceneStateName = "1_" + m_SceneStateName;
            }
            else if (_event == SceneEnterEventType.From_Done_Click)
            {
                m_SceneStateName = "2_" + m_SceneStateName;
            }
            else
            {
                m_SceneStateName = "0_" + m_SceneStateName;
            }

        }
    }
}


public static class SceneEnterEventTypeExtensions
{
    /// <summary>
    /// Values without a case fall to the default, so they are named the same as From_Other.
    /// </summary>
    public static string GetName(this SceneEnterEventType ID)
    {
        switch (ID)
        {
        case SceneEnterEventType.From_Other: return "From_Other";
                case SceneEnterEventType.From_Done_Click: return "From_Done_Click";
                case SceneEnterEventType.From_Map_Click:return "From_Map_Click";
                case SceneEnterEventType.From_WeddingAlbum_Click: return "From_WeddingAlbum_Click";
                case SceneEnterEventType.From_WeddingScorePopUp_Click: return "From_WeddingScorePopUp_Click";
                case SceneEnterEventType.From_Thought_Bubble_Click: return "From_Thought_Bubble_Click";

            default:
                return "From_Other";
        }
    }
}

/// <summary>
/// Strange signal carrying an asset category and a bool used to show or hide a tooltip.
/// </summary>
public class ShowOrHideToolTipSignal : Signal<TabTale.Zenmenia.AssetCategoryType, bool>
{
}
