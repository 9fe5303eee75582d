/*
 * Runs the ranking popup: it builds a 100-row leaderboard with the player placed by fan count and
 * animates the panel in. It then scrolls the grid to the player's row and, when the player climbed
 * since the last saved rank, replays the climb by drawing the old order and sliding rows into the
 * new one. Show runs InitItemList, InitButtton, InitData and ShowPopup in turn. ShowPopup's tween
 * completion leads through InitTable to LoadList, InitAction and InitUserSpace, and InitAction's
 * tween completion calls OnMoveEnd, which ends in ShowGuide. These steps share m_InAction,
 * m_GuideKey and the rank indices, and RankTableData's static UserLastIndex carries the last rank
 * from one opening to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using strange.extensions.context.api;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;

public class RankPopControl : CCGameView
{
    /// <summary>
    /// Guide key for the first ranking visit after a finished party; ShowGuide marks it finished,
    /// and ClosePopup registers notifications when it was active.
    /// </summary>
    private const string guide_first_rank_end = "FirstGuide_Map_Story_001_End";

    private static bool m_ShowEnable = false;
    public static bool ShowEnable
    {
        get
        {
            return m_ShowEnable;
        }

        set
        {
            m_ShowEnable = value;
        }
    }

    [SerializeField]
    private GridLayoutGroup m_ItemGrid;

    [SerializeField]
    private CCScrollControl m_ScrollRect;

    [SerializeField]
    private GameObject m_ScaleRoot;

    [SerializeField]
    private GameObject m_ScaleMask;

    [SerializeField]
    private ParticleSystem m_Particle;

    [SerializeField]
    private GameObject m_Mask;

    [SerializeField]
    private CCButton m_CloseButton;

    [SerializeField]
    private Transform m_StartPosTrans;

    private List<RankItemButton> m_ItemList;

    private RankItemButton m_UserItem;

    /// <summary>
    /// Local position of the player's row in its real slot, saved in LoadList before InitUserSpace
    /// moves the row; OnMoveEnd tweens the row back to it.
    /// </summary>
    private Vector3 m_UserItemPositon;

    private RankTableButton m_SelectedTableButton;

    // 是否展示当事人排名上升
    private bool m_ShowRankChangeEnable = false;

    private RankTableData m_TableData;

    private CCGuideManager m_Guide;

    /// <summary>
    /// Player's rank index from before this opening, copied from RankTableData.UserLastIndex in
    /// InitData before that static is overwritten; -1 until then.
    /// </summary>
    private int m_UserLastIndex = -1;

    /// <summary>
    /// Player's zero-based row in the current table; InitData replaces the initial 10.
    /// </summary>
    private int m_UserIndex = 10;

    /// <summary>
    /// True while the open or close tween runs; ClosePopup and the close button ignore requests
    /// while it is set.
    /// </summary>
    private bool m_InAction = false;

    /// <summary>
    /// Sent with m_OnCloseSignal when the close tween ends.
    /// </summary>
    private string m_PopupKey = "RankBackground";

    /// <summary>
    /// Empty means no guide for this opening. InitGuideData sets it, ShowPopup, ShowGuide and
    /// ClosePopup read it, and every close clears it.
    /// </summary>
    private string m_GuideKey = string.Empty;

    [Inject]
    public RankLevelChangedSingal m_LevelChangedSingal { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public GameMainController m_Mainctrl { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameData gameData { get; set; }

    [Inject]
    public OnPopupClosedSingnal m_OnCloseSignal { get; set; }
    
    // 强制刷新
    private bool foceUpdateRank;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start ()
    {
        base.Start();
    }

    //------------------------------
    // Api
    //------------------------------

    public void Show()
    {
        // The list and the panel start at zero scale and the panel starts at the start marker, so
        // ShowPopup can grow it from there; InitTable scales the list back up only after the
        // opening tween.
        m_ScrollRect.transform.localScale = Vector3.zero;
        m_ScaleRoot.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        m_ScaleMask.SetActive(true);
        m_ScaleRoot.transform.position = m_StartPosTrans.position;

        // InitItemList must fill m_ItemList before LoadList indexes it, and InitData must set
        // m_TableData and the rank indices before ShowPopup's completion reads them.
        InitItemList();
        InitButtton();
        InitData();

        ShowPopup();

        // ClosePopup's completion ends the duration timer started here.
        CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey("Ranking"));
		CCFlurry.CountWithLuanchInfo ("Ranking_entry_unlocked", new object[] {
			"Progress", TabTale.Zenmenia.StarData.Instance.CurStar
		});
    }

    /// <summary>
    /// While PartyData reports a recording playing, returns false without closing; otherwise starts
    /// the close and returns true.
    /// </summary>
    protected override bool OnBackButtonPress ()
    {
        if (PartyData.Instance.isPlayingRecord) {
            return false;
        } else {
            ClosePopup();
            return true;
        }
    }

    //------------------------------
    // Init
    //------------------------------

    private void InitData()
    {
        // 引导类型
        InitGuideData();

        // 假装排名改变
        if (m_GuideKey == "guide_map_story_004") {
            // 增加好名次
            int lastIndex1 = GameMainController.Record.GetInt("rank_last_index");
            // For this guide, fans are added to four entries around the saved rank before the
            // table is built, so the new table's placement scan sees the raised counts. For
            // example, a saved rank of 20 raises entries 21, 20, 19 and 18 by 250, 300, 250 and
            // 100. AddOtherFuns skips indexes outside the list.
            RankTableData.AddOtherFuns(lastIndex1 + 1, 250);
            RankTableData.AddOtherFuns(lastIndex1, 300);
            RankTableData.AddOtherFuns(lastIndex1 - 1, 250);
            RankTableData.AddOtherFuns(lastIndex1 - 2, 100);
            foceUpdateRank = true;    

        }

        // 服务器数据
        m_TableData = new RankTableData();
        // The previous rank is read from the static before it is overwritten below, so the climb
        // animation can still start from it.
        m_UserIndex = m_TableData.character_Index;
        m_UserLastIndex = RankTableData.UserLastIndex;

        // A lower index is a better rank: a last index of 6 and a current index of 3 mean the
        // player climbed three places, so the climb is animated.
        if (m_UserLastIndex > m_UserIndex)
        {
            // 排名上升
            m_ShowRankChangeEnable = true;
            // When SetLeagueAchievements returns true, the table is built again and the player's
            // index is re-read. The constructor does not reload UserLastIndex this time because it
            // is already set.
            if (m_Mainctrl.SetLeagueAchievements((int)m_UserIndex))
            {
                // 变更到下一层,重新排序
                m_TableData = new RankTableData();
                m_UserIndex = m_TableData.character_Index;
            }
        }
        else
        {
            m_ShowRankChangeEnable = false;
        }

        // Reports a drop with a one-based rank, e.g. index 7 is sent as 8.
        if (m_UserIndex > RankTableData.UserLastIndex)
        { // 本局排名下降，发事件
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Down", new object[]
            {
                "Rank", m_UserIndex + 1
            });
        }

        // Stores the current index both in the static and in the record, so the next opening
        // compares against it.
        if (RankTableData.UserLastIndex != m_TableData.character_Index)
        {
            RankTableData.UserLastIndex = m_TableData.character_Index;
            // 记录上次排名
            var Record = GameMainController.Record;
            Record.SetData("rank_last_index", m_TableData.character_Index);
        }

        // 上报排行榜成绩
        m_Mainctrl.SetLeaderboardScore("leaderboard_prom_queen", gameData.CharacterFans);

        // Only the story 004 branch above sets this flag.
        if (foceUpdateRank)
        {
            // 如果需要自动排名变动，则同步进度数据。
            m_LevelChangedSingal.Dispatch();
        }
    }

    private void AddAchievementFans()
    {
    }

    /// <summary>
    /// The checks run in priority order and the first match wins: the first-rank guide after at
    /// least one finished party, then story 004 after four, then story 005 after five. With no
    /// match, m_GuideKey keeps its current value, which ClosePopup clears on every close.
    /// </summary>
    private void InitGuideData()
    {
        if (PartyData.Instance.FinishedCount >= 1
            && GameMainController.Record.GetGuideEnable(guide_first_rank_end))
        {
            m_GuideKey = guide_first_rank_end;
        }
        else if (PartyData.Instance.FinishedCount >= 4
            && GameMainController.Record.GetGuideEnable(StoryData.guide_map_story_004))
        {
            m_GuideKey = StoryData.guide_map_story_004;
        }
        else if (PartyData.Instance.FinishedCount >= 5
            && GameMainController.Record.GetGuideEnable(StoryData.guide_map_story_005))
        {
            m_GuideKey = StoryData.guide_map_story_005;
        }

        if (m_GuideKey == guide_first_rank_end)
        {
            CCFlurry.Count("FirstTimeFlow_18_Ranking");
        }
    }

    private void ShowPopup()
    {
        // Touch input is off during the 0.5 s move and grow. With no guide, touch returns when the
        // tween ends; with a guide, ShowGuide turns it back on later.
        m_InAction = true;

        GameMainController.Instance.SetTouchEnable(false);

        LeanTween.moveLocal(m_ScaleRoot, Vector3.zero, 0.5f)
        .setEase(LeanTweenType.easeInSine);
        LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f)
        .setEase(LeanTweenType.easeInSine)
        .setOnComplete(()
        =>
        {
            m_InAction = false;
            m_ScaleMask.SetActive(false);
            if (string.IsNullOrEmpty(m_GuideKey))
            {
                GameMainController.Instance.SetTouchEnable(true);
            }
            // The list is built only after the panel has finished opening.
            InitTable();
        });
    }

    private void ClosePopup()
    {
        // Presses are ignored while a tween runs, so repeated presses start only one close.
        if (m_InAction)
        {
            return;
        }

        m_InAction = true;
        // Reverses ShowPopup in 0.3 s: the panel moves back to the start marker and shrinks to
        // zero.
        LeanTween.move(m_ScaleRoot, m_StartPosTrans.position, 0.3f);
        LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.3f)
        .setOnComplete(()
        =>
        {
            m_InAction = false;
            m_ScaleMask.SetActive(false);
            gameObject.SetActive(false);
            // On completion the popup is deactivated, listeners get m_PopupKey and the duration
            // timer ends. Notifications are registered only after the first-rank guide, and the
            // guide key is cleared last.
            m_OnCloseSignal.Dispatch(m_PopupKey);
            CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey("Ranking"));

            if (m_GuideKey == guide_first_rank_end)
            {
                pluginManager.RegistNotification();
            }
            m_GuideKey = string.Empty;
        });

        // The hand guide made in ShowGuide is destroyed at once, not after the tween.
        if (m_Guide != null)
        {
            Destroy(m_Guide.gameObject);
            m_Guide = null;
        }
    }

    private void InitButtton()
    {
        //----------------------------------------------
        // 设置按钮事件
        //----------------------------------------------

        m_CloseButton.onClick = OnButtonClick;
    }

    private void OnButtonClick(CCButton button)
    {
        GameButtonID id = button.ButtonID;

        switch (id)
        {
            // Only the close button ID is handled; other IDs do nothing.
            case GameButtonID.Popup_Close:
               {
                   if (m_InAction)
                   {
                       return;
                   }
                   ClosePopup();
                   break;
               }
        }
    }

    private void InitTable()
    {
        m_ScrollRect.transform.localScale = Vector3.one;

        LoadList();
    }

    private void InitItemList()
    {
        // Rows are sorted by Index, so list position follows Index instead of hierarchy order;
        // LoadList and the climb animation index this list by table row.
        m_ItemList = new List<RankItemButton>(m_ItemGrid.GetComponentsInChildren<RankItemButton>());
        m_ItemList.Sort((x, y) =>
        {
            return x.Index - y.Index;
        });
        InitGridSize(100); // 默认100个条目，避免计算下面矩阵时错误
    }

    private void InitGridSize(int count)
    {
        // Height of count rows plus the gaps between them and the padding. For example, cell 100,
        // spacing 10 and count 100 give 10000 + 990 = 10990 before padding.
        float height = m_ItemGrid.cellSize.y * count + m_ItemGrid.spacing.y * (count-1);
        height += m_ItemGrid.padding.top + m_ItemGrid.padding.bottom;

        m_ItemGrid.GetComponent<RectTransform>().SetHeight(height);
    }

    private void LoadList()
    {
        // Reset so a player row from an earlier load is not reused.
        m_UserItem = null;
        List<RecordVideoData> datas = m_TableData.m_AllData;
        InitGridSize(100);

        // Fills exactly 100 rows, so both m_AllData and m_ItemList need at least 100 entries.
        for (int i = 0; i < 100; i++)
        {
            RecordVideoData data = datas[i];
            RankItemButton item = m_ItemList[i];
            item.SetNumber(item.Index);

            // The player's row gets the last dance video data instead of a table entry, and its
            // real slot position is saved for OnMoveEnd.
            if (i == m_UserIndex)
            {
                m_UserItem = item;
                m_UserItem.SetCharacterData(VideoData.Instance.AllVideosData.lastDanceVideoData);
                m_UserItemPositon = m_UserItem.transform.localPosition;
                item.SetButtonEnable(true);
            }
            else
            {
                item.SetData(data);
                item.SetNameButtonEnbale(true);
            }
        }

        // InitAction reads the player's row while it is still in its real slot, so the scroll
        // target is the new rank. Only after that does InitUserSpace move rows into the old order.
        InitAction();
        InitUserSpace();
    }

    private void InitAction()
    {
        // Scrolling and the grid layout are turned off so the manual positioning and tweens below
        // are not overridden; the ScrollRect is re-enabled when the scroll tween ends.
        m_ScrollRect.ScrollRect.enabled = false;
        m_ItemGrid.enabled = false;

        // layout高度，scrollrect高度，用户Y静态位置
        float scrollHeight = m_ScrollRect.GetComponent<RectTransform>().GetHeight();
        float gridHeight = m_ItemGrid.GetComponent<RectTransform>().GetHeight();
        // Starting grid Y; for example, scroll height 800 and grid height 10990 give (800 + 10990)
        // / -2 = -5895.
        float userStaticY = (scrollHeight + gridHeight) / -2f;
        m_ItemGrid.transform.SetLocal_Y( userStaticY );

        // 根据当事者排名，确认逻辑
        // 已知移动规则，计算
        float userFinalY = userStaticY + scrollHeight; //  规则： 对齐scrollrect上边缘
        // Without a player row, the grid targets userStaticY + scrollHeight. With one, the target
        // shifts by the row's Y offset from the scroll rect's position, both measured in grid
        // space. The result is clamped to plus or minus (gridHeight - scrollHeight) / 2, which is
        // ±5095 with the numbers above.
        if (m_UserItem != null)
        {
            Vector3 ScrollTop = m_ItemGrid.transform.InverseTransformPoint(m_ScrollRect.transform.position);
            Vector3 userBottom = m_ItemGrid.transform.InverseTransformPoint(m_UserItem.transform.position);

            float yhas = (userBottom - ScrollTop).y;

            userFinalY = userStaticY - yhas;
            if (userFinalY > 0)
            {
                userFinalY = Mathf.Clamp(userFinalY, 0, (gridHeight - scrollHeight) / 2);
            }
            else
            {
                userFinalY = Mathf.Clamp(userFinalY, (gridHeight - scrollHeight) / -2, 0);
            }
        }

        if (m_ShowRankChangeEnable)
        {
            m_Mask.gameObject.SetActive(true);
        } 

        // Scroll time grows with distance at 1200 units per second, capped at 0.5 s: a 300 move
        // takes 0.25 s, while 600 and 3000 both take 0.5 s.
        float t = Mathf.Abs(userFinalY - userStaticY) / 1200f;
        t = Mathf.Min(t, 0.5f);
        // Cancels any tween still running on the grid before starting this one.
        LeanTween.cancel(m_ItemGrid.gameObject);
        LeanTween.moveLocalY(m_ItemGrid.gameObject, userFinalY, t)
        .setEase(LeanTweenType.easeOutSine)
        .setOnComplete(() => 
        {
            m_ScrollRect.ScrollRect.enabled = true;
            OnMoveEnd();
        }); //规则_.5s
    }

    private void InitUserSpace()
    {
        // Runs only for a climb. It draws the old order: the player's row shows its old number and
        // sits in its old slot at 1.1 scale, and each row it passed shows one number less and
        // moves up one row.
        if (!m_ShowRankChangeEnable
            || m_UserItem == null)
        {
            return;
        }

        m_Mask.gameObject.SetActive(true);

        float addSpace = m_ItemGrid.spacing.y + m_ItemGrid.cellSize.y;
        int listCount = m_ItemList.Count;

        // For example, with last index 6 and current index 3, the player's row shows 7, and rows 4
        // to 6 show Index - 1 and move up one row.
        m_UserItem.SetNumber(m_UserLastIndex + 1);
        // 查找中间列表，下移
        for (int i = m_UserIndex + 1; i <= m_UserLastIndex ; i++)
        {
            RankItemButton item = m_ItemList[i];
            item.SetNumber(item.Index - 1);

            // 用户Index存在，替换到位
            if (i == m_UserLastIndex)
            {
                // The position is copied before row 6 itself moves up on the next line, so the
                // player takes that row's original slot.
                m_UserItem.transform.localPosition = item.transform.localPosition;
                m_UserItem.transform.localScale = Vector3.one * 1.1f;
            }

            item.transform.AddLocal_Y(addSpace);
        }
    }

    private void OnMoveEnd()
    {
        // Without a climb, this only starts the guide.
        if (!m_ShowRankChangeEnable
            || m_UserItem == null)
        {
            ShowGuide();
            return;
        }

        int itemCount = m_ItemList.Count;
        // The player's row is lifted out of the grid onto the scroll's drag root for the move.
        // When it lands, it returns to the grid at sibling Index - 1.
        m_UserItem.transform.parent = m_ScrollRect.DragRoot.transform;
        // The player row and the passed rows all move for 0.5 s: the player to its saved real
        // slot, the others down one row back to their own slots.
        LeanTween.move(m_UserItem.gameObject, m_ItemGrid.transform.TransformPoint(m_UserItemPositon), 0.5f)
        .setOnComplete(()
        =>
        {
            m_UserItem.transform.parent = m_ItemGrid.transform;
            m_UserItem.transform.SetSiblingIndex(m_UserItem.Index - 1);
            m_UserItem.transform.localScale = Vector3.one;
            m_UserItem.SetNumber(m_UserItem.Index);
            // Loop i covers m_UserIndex to itemCount and reads m_ItemList[i - 1], so rows from
            // m_UserIndex - 1 to the end get their own numbers again; i of 0 is skipped because it
            // would index -1.
            for (int i = m_UserIndex; i <= itemCount; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                RankItemButton item = m_ItemList[i-1];
                item.SetNumber(item.Index);
            }

            m_Particle.Play();

			CCSound.Play(GameAudioType.Score_FireWork);
            m_Mask.gameObject.SetActive(false);
            ShowGuide();

            // Fires after the climb effects and after the guide has started.
            m_LevelChangedSingal.Dispatch();
        });

        float addSpace = m_ItemGrid.spacing.y + m_ItemGrid.cellSize.y;
        for (int i = m_UserIndex + 1; i <= m_UserLastIndex; i++)
        {
            RankItemButton item = m_ItemList[i];
            float localy = item.transform.transform.localPosition.y - addSpace;
            LeanTween.moveLocalY(item.gameObject, localy, 0.5f);
        }
    }

    private void ShowGuide()
    {
        // Nothing to do without a guide key; ShowPopup has already restored touch in that case.
        if (string.IsNullOrEmpty(m_GuideKey))
        {
            return;
        }

        GameMainController.Instance.SetTouchEnable(true);
        // 引导完成
        if (m_GuideKey == guide_first_rank_end)
        {// 显示Talk
            // The first-rank guide is marked finished before its talk plays. When the talk ends, a
            // hand prompt created on the panel root points at the close button, and ClosePopup
            // destroys it.
            CCBehavior.SetFirstGuideFinished();
            GameMainController.Record.SetGuideFinished(guide_first_rank_end);
            TalkGuideControl talk = TalkGuideControl.Create();
            talk.PlayTalk(StoryData.guide_map_story_001_rank, () =>
                {
                    m_Guide = CCGuideManager.Create(m_ScaleRoot.transform);
                    m_Guide.ShowHandClick(m_CloseButton.transform.position);
                });
        }
        else if (m_GuideKey == StoryData.guide_map_story_004)
        {
            CCFlurry.Count("Story4_Impression");
            TalkGuideControl talk = TalkGuideControl.Create();
            // The go action marks story 004 finished and enters the MakeUp scene. When the talk
            // ends instead, the ranking closes, the guide is marked finished and the video data is
            // saved.
            talk.onGoClick = () =>
            {
                GameMainController.Record.SetGuideFinished(StoryData.guide_map_story_004);
                GameMainController.EnterScene(GameSceneID.MakeUp);
            };
            talk.PlayTalk(StoryData.guide_map_story_004, () =>
            {
                ClosePopup(); // 关闭排行榜
                GameMainController.Record.SetGuideFinished(StoryData.guide_map_story_004);

                VideoData.Instance.SaveNewVideosData(); // 更新存取Video
            });
        }   
        else if(m_GuideKey == StoryData.guide_map_story_005)
        {
            CCFlurry.Count("Story5_Impression");
            TalkGuideControl talk = TalkGuideControl.Create();
            // Story 005 is marked finished only when its talk ends.
            talk.PlayTalk(StoryData.guide_map_story_005, () =>
            {
                GameMainController.Record.SetGuideFinished(StoryData.guide_map_story_005);
            });
        }
    }
}
