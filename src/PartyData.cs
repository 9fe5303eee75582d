using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Process-wide party state, created lazily on first access: the four category scores and what
/// the results show (fans gained, trophies), the count of finished parties (kept in the game
/// record), the dance design (eight move slots) with the signals its views and the party scene
/// exchange, the performance being recorded and the replay flags.
/// </summary>
public class PartyData
{
    private const string FinishedCountKey = "party_finished_count";

    /// <summary>
    /// Slots in the dance list.
    /// </summary>
    public const int DanceListCount = 8;

    // The crew animators hold the first moves only; higher moves fold back onto them.
    private const int CrewAnimCount = 8;

    // A dropped move or slot lands on the nearest slot within this many canvas units.
    private const float DropDistance = 80f;

    private static PartyData _this;
    public static PartyData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new PartyData();
            }
            return _this;
        }
    }

    private PartyData()
    {
        for (int i = 0; i < DanceListCount; i++)
        {
            designDanceDataArray[i] = -1;
            designDanceAdvancedArray.Add(false);
            danceListItemPosArray.Add(null);
        }
    }

    #region Score
    private Dictionary<PartyScoreCategory, int> m_CategoryScore = new Dictionary<PartyScoreCategory, int>();

    /// <summary>
    /// Four categories of 100 each.
    /// </summary>
    public int CategoryMaxScore = 400;

    /// <summary>
    /// Fans won by a perfect score; the party adds FinishedCount * ShowFactor on top. Example:
    /// 300 of 400 on the sixth party gives 750 + 60 = 810 fans.
    /// </summary>
    public int BaseFunsGaim = 1000;
    public int ShowFactor = 10;

    /// <summary>
    /// Fans gained by the last party, counted up on the score popup.
    /// </summary>
    public int CurShowAddFunsNum;

    /// <summary>
    /// Stars of the last party, 1 to 3.
    /// </summary>
    public int TrophiesNum;

    /// <summary>
    /// Scores are kept between 0 and 100.
    /// </summary>
    public void SetCategoryScore(PartyScoreCategory category, int score)
    {
        m_CategoryScore[category] = Mathf.Clamp(score, 0, 100);
    }

    public int GetCategoryScore(PartyScoreCategory category)
    {
        int score;
        if (m_CategoryScore.TryGetValue(category, out score))
        {
            return score;
        }
        return 0;
    }

    public int CategoryTotalScore()
    {
        int total = 0;
        foreach (int score in m_CategoryScore.Values)
        {
            total += score;
        }
        return total;
    }

    public void ClearCategoryScore()
    {
        m_CategoryScore.Clear();
    }

    /// <summary>
    /// Parties played to the end, kept in the game record; the map guides and the ranking
    /// stories unlock by it.
    /// </summary>
    public int FinishedCount
    {
        get { return GameMainController.Record.GetInt(FinishedCountKey); }
    }

    public void AddFinishedCount()
    {
        GameMainController.Record.SetData(FinishedCountKey, FinishedCount + 1);
    }
    #endregion

    #region Party flow
    public DanceStep curDanceStep = DanceStep.None;

    /// <summary>
    /// Set when a rewarded or a bought item is used in this party; each adds to the dance score.
    /// </summary>
    public bool UseRvInDance;
    public bool UseIapInDance;

    /// <summary>
    /// Store test switch: the party opens even while locked.
    /// </summary>
    public bool partyGod;

    /// <summary>
    /// Crew positions around the couple, one boy and one girl at each.
    /// </summary>
    public List<Vector3> crewsPosData = new List<Vector3>()
    {
        new Vector3(-1.6f, 0f, -0.8f),
        new Vector3(1.6f, 0f, -0.8f),
        new Vector3(0f, 0f, -1.8f)
    };

    public int GetCrewAnimIndex(int pAnimIndex)
    {
        return pAnimIndex % CrewAnimCount;
    }

    private static readonly string[] m_PlayerNames =
    {
        "Emma", "Olivia", "Ava", "Sophia", "Mia", "Isabella", "Amelia", "Harper", "Evelyn", "Abigail",
        "Emily", "Ella", "Lily", "Chloe", "Grace", "Zoe", "Nora", "Hannah", "Layla", "Aria",
        "Scarlett", "Victoria", "Lucy", "Stella", "Ruby", "Alice", "Clara", "Daisy", "Rose", "Julia"
    };

    public string GetRandomPlayerName()
    {
        return m_PlayerNames[Random.Range(0, m_PlayerNames.Length)];
    }
    #endregion

    #region Record
    /// <summary>
    /// The performance being recorded during PlayDance, and the tick (0.1 s) its effects are
    /// stamped with.
    /// </summary>
    public RecordVideoData curRecordVideoData;
    public int curTimeIndex;

    /// <summary>
    /// Screenshot taken during the dance; the saved video's preview.
    /// </summary>
    public Texture recordVideoTempTexture;

    /// <summary>
    /// Another player's video shown for voting, reused until the video view goes away.
    /// </summary>
    public RecordVideoData curRandomVideoData;

    public bool isPlayingRecord;
    public bool canPlayDanceEffect;

    public Signal<string, bool> playRecordVideoSignal = new Signal<string, bool>();
    public Signal<RecordVideoData> playRecordVideoByVideoDataSignal = new Signal<RecordVideoData>();
    public Signal<RecordVideoData> playFullVideoDataSgnal = new Signal<RecordVideoData>();
    public Signal<bool> processRecordVideoSignal = new Signal<bool>();
    #endregion

    #region Design dance
    /// <summary>
    /// Animation index per slot, -1 while the slot is empty or locked.
    /// </summary>
    public int[] designDanceDataArray = new int[DanceListCount];
    public List<bool> designDanceAdvancedArray = new List<bool>();
    public List<Transform> danceListItemPosArray = new List<Transform>();

    /// <summary>
    /// Unlocked slots; the design is full when each of them holds a move.
    /// </summary>
    public List<int> listAvailableDanceItem = new List<int>();

    public bool designDanceIsFull;
    public bool designDanceCanPreview;
    public int curDanceListIndex;
    public int curDanceSkillIndex;
    public bool IsTeachStep;
    public bool IsDelayShowHandTip;

    /// <summary>
    /// Screen pixels per canvas unit, measured on the first press of a move.
    /// </summary>
    public float ScreenUIFactor;

    public Signal checkDesignDanceOverSignal = new Signal();
    public Signal<DesignDanceEffectData> initDanceListItemDataSignal = new Signal<DesignDanceEffectData>();
    public Signal<int, Texture2D, int, bool> initDanceListItemSignal = new Signal<int, Texture2D, int, bool>();
    public Signal<int, Texture2D> setDanceItemListItemDataSignal = new Signal<int, Texture2D>();
    public Signal<int> curDanceListSelectSignal = new Signal<int>();
    public Signal<int> curDanceListSelectByIndexSignal = new Signal<int>();
    public Signal<int> curDanceSkillSelectSignal = new Signal<int>();
    public Signal<int> curDanceShowAnimSignal = new Signal<int>();
    public Signal<int> showSkillItemTipSignal = new Signal<int>();
    public Signal<Transform> showSkillItemTipByDisSignal = new Signal<Transform>();
    public Signal<DanceStep> showDanceStepTipSignal = new Signal<DanceStep>();
    public Signal<DanceStep> hideDanceStepTipSignal = new Signal<DanceStep>();
    public Signal<int, bool, Vector3[]> showFeedTipHandSignal = new Signal<int, bool, Vector3[]>();
    public Signal<int> hideFeedTipHandSignal = new Signal<int>();
    public Signal<int> feedTipHandFinishedSignal = new Signal<int>();

    /// <summary>
    /// A tapped move goes to the first empty unlocked slot, or replaces the selected slot when
    /// every unlocked slot is filled; it flies there from its tile.
    /// </summary>
    public void CheckDanceListItemInitDisByPress(Transform moveTrans, Texture2D texture, int targetAnimIndex, bool isAdvanced)
    {
        int targetIndex = -1;
        for (int i = 0; i < DanceListCount; i++)
        {
            if (listAvailableDanceItem.Contains(i) && designDanceDataArray[i] < 0)
            {
                targetIndex = i;
                break;
            }
        }
        if (targetIndex < 0 && listAvailableDanceItem.Contains(curDanceListIndex))
        {
            targetIndex = curDanceListIndex;
        }
        if (targetIndex < 0)
        {
            return;
        }
        initDanceListItemDataSignal.Dispatch(new DesignDanceEffectData(moveTrans, danceListItemPosArray[targetIndex], targetIndex, texture, targetAnimIndex, isAdvanced));
    }

    /// <summary>
    /// A move dragged out of the list lands on the slot it is dropped on (a locked slot offers the
    /// store instead); dropped anywhere else it is not placed.
    /// </summary>
    public void CheckDanceListItemInitDis(Camera uiCamera, Transform moveTrans, Texture2D texture, int targetAnimIndex, bool isAdvanced)
    {
        int targetIndex = GetDropSlot(uiCamera, moveTrans.position, -1);
        if (targetIndex < 0)
        {
            return;
        }
        initDanceListItemDataSignal.Dispatch(new DesignDanceEffectData(moveTrans, danceListItemPosArray[targetIndex], targetIndex, texture, targetAnimIndex, isAdvanced));
    }

    /// <summary>
    /// A filled slot dropped on another unlocked slot swaps the two slots' moves (onto an empty
    /// slot it simply moves); the destination becomes the selected slot.
    /// </summary>
    public void CheckChangeDanceListItemData(Camera uiCamera, int fromIndex, Transform slotTrans)
    {
        int toIndex = GetDropSlot(uiCamera, slotTrans.position, fromIndex);
        if (toIndex < 0 || !listAvailableDanceItem.Contains(toIndex))
        {
            return;
        }

        Texture2D fromTexture = GetSlotTexture(fromIndex);
        Texture2D toTexture = designDanceDataArray[toIndex] < 0 ? null : GetSlotTexture(toIndex);

        int animIndex = designDanceDataArray[fromIndex];
        designDanceDataArray[fromIndex] = designDanceDataArray[toIndex];
        designDanceDataArray[toIndex] = animIndex;
        bool advanced = designDanceAdvancedArray[fromIndex];
        designDanceAdvancedArray[fromIndex] = designDanceAdvancedArray[toIndex];
        designDanceAdvancedArray[toIndex] = advanced;

        // The slot views read their new move from designDanceDataArray; a null texture empties
        // a slot.
        curDanceListIndex = toIndex;
        setDanceItemListItemDataSignal.Dispatch(toIndex, fromTexture);
        setDanceItemListItemDataSignal.Dispatch(fromIndex, toTexture);
    }

    // Nearest registered slot to the position, measured on screen, or -1 if none is close enough.
    private int GetDropSlot(Camera uiCamera, Vector3 position, int exceptIndex)
    {
        float factor = ScreenUIFactor > 0f ? ScreenUIFactor : 1f;
        float bestDistance = DropDistance * factor;
        int bestIndex = -1;
        Vector3 dropPos = ToScreen(uiCamera, position);
        for (int i = 0; i < DanceListCount; i++)
        {
            if (i == exceptIndex || danceListItemPosArray[i] == null)
            {
                continue;
            }
            Vector3 slotPos = ToScreen(uiCamera, danceListItemPosArray[i].position);
            float distance = Vector2.Distance(new Vector2(dropPos.x, dropPos.y), new Vector2(slotPos.x, slotPos.y));
            if (distance <= bestDistance)
            {
                bestDistance = distance;
                bestIndex = i;
            }
        }
        return bestIndex;
    }

    private Vector3 ToScreen(Camera uiCamera, Vector3 position)
    {
        return uiCamera != null ? uiCamera.WorldToScreenPoint(position) : position;
    }

    private Texture2D GetSlotTexture(int index)
    {
        Transform slot = danceListItemPosArray[index];
        if (slot == null)
        {
            return null;
        }
        Image image = slot.GetComponent<Image>();
        if (image == null || image.sprite == null)
        {
            return null;
        }
        return image.sprite.texture;
    }
    #endregion
}
