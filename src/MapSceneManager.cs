/*
 * Runs the map screen. Start picks at most one pending guide from record flags and party progress,
 * snapshots the character's head for the face icon, shows the last rank and indexes the house
 * buttons by scene id. When loading ends, the drag control plays its move; OnMoveEnd then logs any
 * rank change, plays the star animation and afterwards opens the rank popup or the chosen guide.
 * Entering a scene either zooms the map toward its house button and switches after mAnimTime, or
 * switches at once. m_GuideKey holds the guide still to show and ShowGuide clears it, while
 * m_EndGuideKey keeps it for the entry events in EnterScene.
 */
using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class MapSceneManager : CCSceneBase
{
    [SerializeField]
    GameObject m_MapParent;
    [SerializeField]
    Image m_FaceMorphIcon;
    [SerializeField]
    GameObject m_MoreApp;
    [SerializeField]
    GameObject m_TopLeft;
    [SerializeField]
    GameObject m_TopRight;
    [SerializeField]
    GameObject m_BottomLeft;
    [SerializeField]
    GameObject m_FirstProcessMask;
    [SerializeField]
    GameObject m_GuideCircle;
    [SerializeField]
    GameObject m_FaceGuidePos;
    [SerializeField]
    UnityEngine.UI.Text m_RankText;
    [SerializeField]
    GameObject m_FaceButton;
    [SerializeField]
    GameObject m_TopCanvas;
    [SerializeField]
    RankPopControl m_RankControl;
    /// <summary>
    /// Dispatched from OnMoveEnd when the current rank index is larger than the stored last index;
    /// SetRankText listens between AddListeners and RemoveListeners.
    /// </summary>
    [Inject]
    public RankLevelChangedSingal rankLevelChangedSingal { get; set; }

    MapHouseButton mLastHouseButton;
    Dictionary<GameSceneID, MapHouseButton> m_HouseDict;
    MapMoveTool m_MapDragControl;
    MapStarManager m_PartyStarManager;

    public UnityEngine.UI.Text Fans;

    /// <summary>
    /// Zoom duration in seconds and target scale for EnterSceneAnim; GetTargetPosition multiplies
    /// by the same scale so the chosen house ends near the centre.
    /// </summary>
    float mAnimTime = 0.8f;
    float mAnimScals = 1.8f;

    /// <summary>
    /// Guide still to be shown; ShowGuide empties it. m_EndGuideKey keeps the chosen guide
    /// afterwards so EnterScene can send the matching entry event.
    /// </summary>
    string m_GuideKey = string.Empty;
    string m_EndGuideKey = string.Empty;
    /// <summary>
    /// Set when EnterSceneAnim starts and not cleared in this class, so ShowWeddingPop does nothing
    /// once a zoom has begun.
    /// </summary>
    bool m_InMapAction = false;
    /// <summary>
    /// Copy of RankPopControl.ShowEnable taken in InitGuide; the nail and story 006 guides need it,
    /// and ShowGuide clears it.
    /// </summary>
    bool m_AfterRankTalkEnable = false;
    bool InGuide
    {
        get { return !string.IsNullOrEmpty(m_GuideKey); }
    }

    [Inject]
    public FaceMorphNameSignal m_NameSingal { get; set; }
    protected override void AddListeners()
    {
        base.AddListeners();
        rankLevelChangedSingal.AddListener(SetRankText);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        rankLevelChangedSingal.RemoveListener(SetRankText);
    }
    /// <summary>
    /// Both helpers are looked up among the children; OnLoadingFinished, OnMoveEnd and the guides
    /// assume both exist.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_MapDragControl = GetComponentInChildren<MapMoveTool>();
        m_PartyStarManager =GetComponentInChildren<MapStarManager>();
    }
    protected override void Start()
    {
        base.Start();
        // The guide is chosen before anything else, and OnMoveEnd later reads the choice through
        // InGuide.
        InitGuide();
        StartCoroutine(ShotCharacterIcon());
        // Shows the stored last rank; the fresh rank only replaces it if rankLevelChangedSingal
        // fires.
        SetLastRankText();
        InitMapUiState();

        // Multi-touch stays off on the map and is switched back on in PlayEnd.
        Input.multiTouchEnabled = false;

        // Outside the default version, the store button is hidden and forParentButton moves to
        // local x 170.
        if (GameData.Instance.IsDefaultVersion) {
            return;
        }

        if (StoreButton != null) {
            StoreButton.SetActive(false);
        }
        if (forParentButton != null) {
            CCTransformExtensions.SetLocal_X(forParentButton.transform, 170f);
        }
    }

    /// <summary>
    /// Picks the first pending guide in a fixed order, and the later ones also need enough finished
    /// parties. Example: with FinishedCount 3, the first five guides done and story 002 still
    /// enabled, story 002 is chosen and story 003 waits for a later visit.
    /// </summary>
    void InitGuide()
    {
        m_AfterRankTalkEnable = RankPopControl.ShowEnable;

        if (m_Record.GetGuideEnable("firstguide_map_intro"))
        {
            m_GuideKey = "firstguide_map_intro";
        }
        else if (m_Record.GetGuideEnable("firstguide_map_dressup"))
        {
            m_GuideKey = "firstguide_map_dressup";
        }
        else if (m_Record.GetGuideEnable("firstguide_map_party"))
        {
            m_GuideKey = "firstguide_map_party";
        }
        else if ( 
            PartyData.Instance.FinishedCount >= 1 &&
            m_Record.GetGuideEnable("firstguide_map_nail") &&
            m_AfterRankTalkEnable)
        {
            // The nail guide also needs the rank talk flag. Without it, the face guide can be
            // picked instead once one party is finished.
            m_GuideKey = "firstguide_map_nail";
        }
        else if (PartyData.Instance.FinishedCount >= 1 && 
            m_Record.GetGuideEnable("firstguide_map_face"))
        {
            m_GuideKey = "firstguide_map_face";
        }
        else if (PartyData.Instance.FinishedCount >= 2 && 
            m_Record.GetGuideEnable("guide_map_story_002"))
        {
            m_GuideKey = "guide_map_story_002";
        }
        else if (PartyData.Instance.FinishedCount >= 3 && 
            m_Record.GetGuideEnable("guide_map_story_003"))
        {
            m_GuideKey = "guide_map_story_003";
        }
        else if (PartyData.Instance.FinishedCount >= 4 && 
            GameMainController.Record.GetGuideEnable("guide_map_story_004"))
        {
            m_GuideKey = "guide_map_story_004";
        }
        else if (
            PartyData.Instance.FinishedCount >= 6 && (
                m_Record.GetGuideEnable("guide_map_story_006"))
        ) {
            m_GuideKey = "guide_map_story_006";
        }

        // Choosing the party guide resets the current star count to 1.
        if (m_GuideKey == "firstguide_map_party")
        {
            StarData.Instance.CurStar = 1;
        }
        m_EndGuideKey = m_GuideKey;
    }

    protected override void PlayEnd()
    {
        // Stores this visit's stars and fans as the last seen values, so setPartyLock on a later
        // visit compares against them.
        StarData.Instance.OldStar = StarData.Instance.CurStar;

        Input.multiTouchEnabled = true;
        m_GameData.CharacterLastFans = m_GameData.CharacterFans;
        
        base.PlayEnd();
    }

    /// <summary>
    /// Poses the main character in standby and waits for the frame end so the pose is drawn. It
    /// then saves a head snapshot and loads it into m_FaceMorphIcon at 140x140.
    /// </summary>
    IEnumerator ShotCharacterIcon()
    {
        m_CharacterManager.MainCharacter.Animation.SetAnimatorController("map_bride_animator");
        m_CharacterManager.MainCharacter.Animation.SetAutoSwithEnable(false);
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(m_GameData.CA_Basic_Standby);
        yield return new WaitForEndOfFrame();
        string tSnapShotPathWrite = CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character);
        CharacterSnapshotControl.ShotHead(m_CharacterManager.MainCharacter.Dress.body, tSnapShotPathWrite);
        bool pSetIconSuccess = CCTool.SetImageSprite(m_FaceMorphIcon, tSnapShotPathWrite, new Vector2(140f, 140f));
       
        // Placement depends on whether the snapshot loaded, and the icon is shown either way.
        if (pSetIconSuccess){
            m_FaceMorphIcon.transform.localPosition = Vector3.up * 10.3f;
            m_FaceMorphIcon.transform.localScale = Vector3.one * 0.84f;
        } else {
            m_FaceMorphIcon.transform.localPosition = Vector3.down * 6f;
            m_FaceMorphIcon.transform.localScale = Vector3.one * 0.85f;
        }
        m_FaceMorphIcon.gameObject.SetActive(true);
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        // OnMoveEnd runs only after the drag control finishes its opening move.
        m_MapDragControl.PlayMove(OnMoveEnd);
    }
    void OnMoveEnd()
    {
        // Compares the current rank index with the stored last index, and a smaller index is
        // logged as reaching up. Events carry index + 1: index 4 against a last index of 6 logs
        // "Rank_Reached_Up" with 5.
        RankTableData data = new RankTableData();
        int mtempLeve = data.character_Index;

        if (mtempLeve < RankTableData.UserLastIndex)
        {
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Up", "Rank", mtempLeve + 1);
        }
        else if (mtempLeve > RankTableData.UserLastIndex)
        {
            CCFlurry.CountWithLuanchInfo("Rank_Reached_Down", "Rank", mtempLeve + 1);
        }

        // Only a larger index dispatches the signal that refreshes the rank text.
        if (mtempLeve > RankTableData.UserLastIndex)
        {
            rankLevelChangedSingal.Dispatch();
        }

        // The rank popup comes first. This branch doesn't call ShowGuide; OnPopupClosed runs it
        // when the "RankBackground" popup closes.
        if (mtempLeve < RankTableData.UserLastIndex ||
               RankPopControl.ShowEnable)
        {                     
			m_PartyStarManager.Play(delegate {
				ShowRank();
				// Clearing ShowEnable means the next OnMoveEnd shows the rank again only for a
				// rank rise or if the flag is set again.
				RankPopControl.ShowEnable = false;
			});
            
        }
        else if (InGuide)
        { 

            // Touch stays blocked until the star animation ends and the guide starts.
            m_MainController.SetTouchEnable(false);
            m_PartyStarManager.Play(delegate {
                m_MainController.SetTouchEnable(true);
                ShowGuide();
            }); 
        }
        else
        {
            m_PartyStarManager.Play(null);
		}
    }

    /// <summary>
    /// FaceMorph, rank and video buttons are handled here; any other id goes to the base class.
    /// </summary>
    protected override void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.FaceMorph:
                CCBehavior.SetSceneState(SceneEnterEventType.From_Map_Click, GameSceneID.FaceMorph);
                EnterScene(GameSceneID.FaceMorph);
                break;

            case GameButtonID.Map_Rank:
                ShowRank();
                break;

            case GameButtonID.Map_Video:
                m_MainController.ShowPopup("Map_Video", TabTale.IModalMaskType.NonMasked);
                break;

            default:
                base.OnButtonClick(button);
                break;
        }
    }

    /// <summary>
    /// Hides any guide hand, records the map click as the entry source, then enters the button's
    /// scene.
    /// </summary>
    void OnHouseButtonClick(MapHouseButton pButton)
    {
        GameMainController.Guide.Hide();
        CCBehavior.SetSceneState(SceneEnterEventType.From_Map_Click, pButton.sceneId);
        EnterScene(pButton.sceneId);
    }

    /// <summary>
    /// Zooms to the house button when one is indexed for ID; otherwise it changes scene at once.
    /// The entry events and guide bookkeeping below run right away, before a zoomed change
    /// completes.
    /// </summary>
    public void EnterScene(GameSceneID ID)
    {
        // None is ignored, and nothing below runs.
        if (ID == GameSceneID.None)
        {
            return;
        }
        
        m_GuideCircle.SetActive(false);
        m_FirstProcessMask.SetActive(false);
        MapHouseButton tHouseButton = GetHouseButton(ID);
        if (tHouseButton != null)
        {
            // Guides may have reparented the button to the mask or the top canvas; putting it back
            // under m_MapParent makes it zoom with the map.
            tHouseButton.transform.parent = m_MapParent.transform;
			if (ID == GameSceneID.PartyEntrance) {
				m_PartyStarManager.transform.parent = m_MapParent.transform;
			}
            StartCoroutine(EnterSceneAnim(tHouseButton));
        }
        else
        {
            ChangeScene(ID);
        }

        // Uses m_EndGuideKey because ShowGuide has already cleared m_GuideKey by the time a house
        // is entered.
        if (m_EndGuideKey == "firstguide_map_dressup" && 
            ID == GameSceneID.Dress_Girl)
        {
            CCFlurry.Count("FirstTimeFlow_3_DU_Enter");
        }
        else if (m_EndGuideKey == "firstguide_map_party" &&
            ID == GameSceneID.PartyEntrance)
        {
            CCFlurry.Count("FirstTimeFlow_6_Prom_Enter");
        }
        else if (m_EndGuideKey == "firstguide_map_nail" &&
            ID == GameSceneID.NailSalon)
        {
            CCFlurry.Count("FirstTimeFlow_19b_Nail_Salon_Entered");
        }
        else if (m_EndGuideKey == "firstguide_map_face" &&
            ID == GameSceneID.FaceMorph)
        {
            m_Record.SetGuideFinished("firstguide_map_face");
            CCFlurry.Count("FirstTimeFlow_20b_Face_Enter");

        }
        else if (m_EndGuideKey == "guide_map_story_002" && 
            ID == GameSceneID.Dress_Girl)
        {
            CCFlurry.Count("Story2_DU_Entered");
        }
        else if (m_EndGuideKey == "guide_map_story_003" && 
            ID == GameSceneID.MakeUp)
        {
            CCFlurry.Count("Story3_MU_Entered");
        }
        else if (m_EndGuideKey == "guide_map_story_004" &&
            ID == GameSceneID.MakeUp)
        {
            CCFlurry.Count("Story4_MU_Entered");
        }

        // An open nail guide talk is closed and marked finished whenever the salon is entered, by
        // any path.
        if (m_NailGuide != null && ID == GameSceneID.NailSalon)
        {
            OnNailGuideFinished();
        }

        if (ID == GameSceneID.PartyEntrance) {
            CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.Map.GetFlurrySceneName());
        }
    }

    /// <summary>
    /// Moves and scales m_MapParent together with ease-out for mAnimTime while touch is off, then
    /// switches to the button's scene and turns touch back on.
    /// </summary>
    IEnumerator EnterSceneAnim(MapHouseButton pButton)
    {
        GameMainController.Instance.SetTouchEnable(false);
        m_InMapAction = true;
        LeanTween.moveLocal(m_MapParent, GetTargetPosition(pButton), mAnimTime).setEase(LeanTweenType.easeOutQuad);
        LeanTween.scale(m_MapParent, Vector3.one * mAnimScals, mAnimTime).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(mAnimTime);
        ChangeScene(pButton.sceneId);
        GameMainController.Instance.SetTouchEnable(true);
    }

    private TalkGuideControl m_NailGuide;

    /// <summary>
    /// Plays the talk for m_GuideKey, and keys with no branch here show nothing. The key and the
    /// rank flag are reset at the end, right after the talks start, not when they finish.
    /// </summary>
    void ShowGuide()
    {
        if (m_GuideKey == "firstguide_map_intro")
        {
            CCFlurry.Count("FirstTimeFlow_0_Intro_Started");
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            TalkGuideControl talk = TalkGuideControl.Create();
            talk.PlayTalk("intro");
            // After the intro it marks the intro done and chains the dress-up invite, setting both
            // keys to dress-up so EnterScene sends the dress-up event. This callback runs after
            // the reset at the end, so m_GuideKey is left set to dress-up.
            talk.onFinished = () =>
            {
                CCFlurry.Count("FirstTimeFlow _1_Intro_Completed");
                m_Record.SetGuideFinished("firstguide_map_intro");
                CCFlurry.Count("FirstTimeFlow_2_DU_Invite");

                m_GuideKey = "firstguide_map_dressup";
                m_EndGuideKey = "firstguide_map_dressup";

                TalkGuideControl dress_talk = TalkGuideControl.Create();
                dress_talk.PlayTalk("guide_map_dressup", () =>
                {
                    ShowHouseGuide(GameSceneID.Dress_Girl);
                });
            };
        }
        else if (m_GuideKey == "firstguide_map_dressup")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("FirstTimeFlow_2_DU_Invite");
            TalkGuideControl dress_talk = TalkGuideControl.Create();
            dress_talk.PlayTalk("guide_map_dressup", () =>
            {
                ShowHouseGuide(GameSceneID.Dress_Girl);
            });
        }
        else if (m_GuideKey == "firstguide_map_party")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("FirstTimeFlow_5_PromInvite");
            TalkGuideControl talk = TalkGuideControl.Create();
            talk.PlayTalk("guide_map_party", () =>
            {
                ShowHouseGuide(GameSceneID.PartyEntrance);
            });
        }
        else if (m_GuideKey == "firstguide_map_nail")
        {
            ShowNailGuide();
        }
        else if (m_GuideKey == "firstguide_map_face")
        {
            ShowFaceGuide();
        }
        else if (m_GuideKey == "guide_map_story_002")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story2_Impression");
            TalkGuideControl talk = TalkGuideControl.Create();
            talk.PlayTalk("guide_map_story_002", () =>
            {
                // Story talks hand control back when they finish and mark their guide done; house
                // guides instead wait for the house to be entered.
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
                GameMainController.Record.SetGuideFinished("guide_map_story_002");

            });
        }
        else if (m_GuideKey == "guide_map_story_003")
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story3_Impression");
            TalkGuideControl talk = TalkGuideControl.Create();


            talk.PlayTalk("guide_map_story_003", () =>
            {
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
                GameMainController.Record.SetGuideFinished("guide_map_story_003");

            });
        }
        else if (m_GuideKey == "guide_map_story_006" &&
            m_AfterRankTalkEnable)
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            CCFlurry.Count("Story6_Impression");
            TalkGuideControl talk = TalkGuideControl.Create();
            talk.PlayTalk("guide_map_story_006", () =>
            {
                m_MapDragControl.SetMoveEnable(true);
                m_FirstProcessMask.SetActive(false);
                GameMainController.Record.SetGuideFinished("guide_map_story_006");
            });
        }
        m_GuideKey = string.Empty;
        m_AfterRankTalkEnable = false;
    }

    /// <summary>
    /// Moves the house button under the mask so it draws above it, points the guide hand and circle
    /// at it and makes the mask transparent. ID must be indexed, because a missing button throws on
    /// the next line.
    /// </summary>
    void ShowHouseGuide(GameSceneID ID)
    {
        MapHouseButton button = GetHouseButton(ID);
        button.transform.parent = m_FirstProcessMask.transform;        
		if (ID == GameSceneID.PartyEntrance) {
			m_PartyStarManager.transform.parent = m_FirstProcessMask.transform;
		}        
        // The guide hand moves to the top canvas so it draws over the mask and the map.
        GameMainController.Guide.transform.parent = m_TopCanvas.transform;
        GameMainController.Guide.ShowHandClick(button.transform.position);
        m_GuideCircle.transform.position = button.transform.position;
        m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        m_GuideCircle.SetActive(true);
    }


    /// <summary>
    /// Wires every house button's click and lock state. Only the first button per scene id goes
    /// into m_HouseDict, so later duplicates still respond to clicks but GetHouseButton can't find
    /// them.
    /// </summary>
    void InitMapUiState()
    {
        m_HouseDict = new Dictionary<GameSceneID, MapHouseButton>();
        MapHouseButton[] buttons = m_MapParent.GetComponentsInChildren<MapHouseButton>();
        foreach (MapHouseButton button in buttons)
        {
            button.onHouseClick = OnHouseButtonClick;
            if (!m_HouseDict.ContainsKey(button.sceneId))
            {
                m_HouseDict.Add(button.sceneId, button);
            }

            button.UpdataLockState();
        }
        if (m_HouseDict.ContainsKey(m_GameData.lastSceneId))
        {
            mLastHouseButton = m_HouseDict[m_GameData.lastSceneId];
        }

        // Falls back to the party house; if no button has PartyEntrance, the indexer throws
        // KeyNotFoundException.
        if (mLastHouseButton == null)
        {
            mLastHouseButton = m_HouseDict[GameSceneID.PartyEntrance];
        }
    }

    MapHouseButton GetHouseButton(GameSceneID ID)
    {
        if (m_HouseDict.ContainsKey(ID))
        {
            return m_HouseDict[ID];
        }
        return null;
    }

    /// <summary>
    /// Mirrors the button's local position and scales it by mAnimScals so the button lands near the
    /// parent's origin after the zoom, clamped to ±1000 in x and ±300 in y. Example: a button at
    /// (400, -250) gives (-720, 450), clamped to (-720, 300).
    /// </summary>
    Vector3 GetTargetPosition(MapHouseButton pButton)
    {
        float posx = Mathf.Clamp(pButton.transform.localPosition.x * -1 * mAnimScals, -1000, 1000);
        float posy = Mathf.Clamp(pButton.transform.localPosition.y * -1 * mAnimScals, -300, 300);
        return new Vector2(posx, posy);
    }

    /// <summary>
    /// Opens the rate-us popup when the limit check allows it, then waits until no popup is
    /// showing.
    /// </summary>
    IEnumerator ShowPopup()
    {
        if (GameData.Instance.FinishRateusShowedLimit())
        {
            m_MainController.ShowPopup("RateUsPopup");
        }

        while (m_MainController.isPopupShowing)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    void SetUIEnable(bool pEnable)
    {
        m_TopLeft.SetActive(pEnable);
        m_TopRight.SetActive(pEnable);
        m_BottomLeft.SetActive(pEnable);
        m_MoreApp.SetActive(pEnable);
    }

    /// <summary>
    /// Waits for open popups to close, then shows the daily gift card only if the daily lock data
    /// allows it and the wedding ceremony product isn't bought.
    /// </summary>
    IEnumerator ShowWeddingPop()
    {
        if (m_InMapAction)
        {
            yield break;
        }

        while (m_MainController.isPopupShowing)
        {
            yield return new WaitForEndOfFrame();
        }

        var canPopup = DailySceneLockData.Instance.GetPopEnable();
        if (canPopup && !StoreData.Instance.IsPurchased(GameProductID.WeddingCeremony))
        {            
            m_MainController.ShowPopup("DailyGiftCard");
        }
    }

    /// <summary>
    /// Closing the rank popup turns map dragging back on, which ShowRank turned off, and then shows
    /// the pending guide.
    /// </summary>
    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);
        if (popupkey == "RankBackground")
        {
            m_MapDragControl.SetMoveEnable(true);
            ShowGuide();
        }
    }

    /// <summary>
    /// Invites the player to the face screen: the face button moves onto the top canvas above the
    /// mask, with a hand pointer and the guide circle. Clicking go enters FaceMorph; finishing the
    /// talk instead restores the button and dragging and hides the hand. Both paths mark the face
    /// guide finished.
    /// </summary>
    void ShowFaceGuide()
    {
        Action<TalkGuideControl> OnNameGoClick = (TalkGuideControl talk) =>
        {
            m_FaceButton.transform.parent = m_TopLeft.transform;
            Destroy(talk.gameObject);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_Record.SetGuideFinished("firstguide_map_face");
            CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.FaceMorph);
            EnterScene(GameSceneID.FaceMorph);
        };

        m_MapDragControl.SetMoveEnable(false);
        m_FirstProcessMask.SetActive(true);
        m_GuideCircle.gameObject.SetActive(true);
        m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        m_GuideCircle.transform.position = m_FaceGuidePos.transform.position;
        CCFlurry.Count("FirstTimeFlow_20а_Face_Invite");

        // The keys are set here because the nail guide can chain into this one after ShowGuide has
        // cleared them.
        m_GuideKey = "firstguide_map_face";
        m_EndGuideKey = "firstguide_map_face";

        TalkGuideControl changename_guide = TalkGuideControl.Create();
        m_FaceButton.transform.parent = m_TopCanvas.transform;
        var clickguide = CCGuideManager.Create(m_TopCanvas.transform);
        clickguide.ShowHandClick(m_FaceButton.transform.position);
        changename_guide.onGoClick = () => { OnNameGoClick(changename_guide); };
        changename_guide.PlayTalk("guide_map_story_changename", () =>
        {
            m_MapDragControl.SetMoveEnable(true);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_FaceButton.transform.parent = m_TopLeft.transform;
            m_Record.SetGuideFinished("firstguide_map_face");
            clickguide.Hide();
            m_GuideKey = string.Empty;
        });
    }

    /// <summary>
    /// Centres the map on the nail salon, lifts its button above the mask and plays the second nail
    /// talk. When the rank talk flag is set, the first nail talk plays before the move. Go enters
    /// the salon; finishing the talk without go marks the guide done and chains into the face
    /// guide.
    /// </summary>
    void ShowNailGuide()
    {
        CCFlurry.Count("FirstTimeFlow_19a_Nail_Salon_Invite");
        MapHouseButton button = GetHouseButton(GameSceneID.NailSalon);

        Action<TalkGuideControl> OnNailGoClick = (TalkGuideControl talk) =>
        {
            button.transform.parent = m_MapParent.transform;
            Destroy(talk.gameObject);
            m_FirstProcessMask.SetActive(false);
            m_GuideCircle.gameObject.SetActive(false);
            m_Record.SetGuideFinished("firstguide_map_nail");
            CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.NailSalon);
            EnterScene(GameSceneID.NailSalon);
        };

        System.Action OnTalkFinished = () =>
        {
            m_Record.SetGuideFinished("firstguide_map_nail");
            button.transform.parent = m_MapParent.transform;
            ShowFaceGuide();
        };

        if (m_AfterRankTalkEnable)
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            TalkGuideControl nail_talk_01 = TalkGuideControl.Create();
            nail_talk_01.PlayTalk("guide_map_story_nail_01", () =>
            {
                m_MapDragControl.MoveWithSceneID(GameSceneID.NailSalon, () =>
                {
                    m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                    m_GuideCircle.transform.position = button.transform.position;
                    m_GuideCircle.gameObject.SetActive(true);
                    TalkGuideControl nail_talk_02 = TalkGuideControl.Create();
                    nail_talk_02.onGoClick = () => { OnNailGoClick(nail_talk_02); };
                    nail_talk_02.PlayTalk("guide_map_story_nail_02", OnTalkFinished);
                    button.transform.parent = m_TopCanvas.transform;
                    // Stored so that EnterScene can close this talk through OnNailGuideFinished.
                    m_NailGuide = nail_talk_02;
                });
            });
        }
        else
        {
            m_MapDragControl.SetMoveEnable(false);
            m_FirstProcessMask.SetActive(true);
            {
                m_MapDragControl.MoveWithSceneID(GameSceneID.NailSalon, () =>
                {
                    m_FirstProcessMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                    m_GuideCircle.transform.position = GetHouseButton(GameSceneID.NailSalon).transform.position;
                    // Only this path enlarges the guide circle, to 1.8.
                    m_GuideCircle.transform.localScale = Vector3.one * 1.8f;
                    m_GuideCircle.gameObject.SetActive(true);
                    TalkGuideControl nail_talk_02 = TalkGuideControl.Create();
                    nail_talk_02.onGoClick = () => { OnNailGoClick(nail_talk_02); };
                    nail_talk_02.PlayTalk("guide_map_story_nail_02", OnTalkFinished);
                    button.transform.parent = m_TopCanvas.transform;
                    m_NailGuide = nail_talk_02;
                });
            }
        }
    }

    /// <summary>
    /// Destroys the open nail talk, returns the salon button to the map, turns dragging back on and
    /// marks the nail guide done.
    /// </summary>
    void OnNailGuideFinished()
    {
        if (m_NailGuide != null)
        {
            Destroy(m_NailGuide.gameObject);
        }

        MapHouseButton button = GetHouseButton(GameSceneID.NailSalon);
        button.transform.parent = m_MapParent.transform;        
        m_MapDragControl.SetMoveEnable(true);
        m_FirstProcessMask.SetActive(false);
        m_GuideCircle.gameObject.SetActive(false);
        m_Record.SetGuideFinished("firstguide_map_nail");
    }

    /// <summary>
    /// OnPopupClosed turns dragging back on for the "RankBackground" key.
    /// </summary>
    void ShowRank()
    {
        m_RankControl.Show();
        m_MapDragControl.SetMoveEnable(false);
        
    }
        
    /// <summary>
    /// Shows the current rank as index + 1 followed by "th", so index 4 shows "5th", and then the
    /// fan count.
    /// </summary>
    void SetRankText()
    {
        RankTableData data = new RankTableData();
        m_RankText.text = (data.character_Index + 1) + "th";
        Fans.text = m_GameData.CharacterFans.ToString();

    }

    /// <summary>
    /// Shows the stored last rank instead, so the screen opens on the previous value.
    /// </summary>
    void SetLastRankText()
    {
        RankTableData data = new RankTableData();
        m_RankText.text = (RankTableData.UserLastIndex + 1) + "th";
        Fans.text = m_GameData.CharacterFans.ToString();
    }

    [SerializeField]
    GameObject StoreButton;

    [SerializeField]
    GameObject forParentButton;

    /// <summary>
    /// Grays PartyImage only for the party entrance, and only when UltimateDance isn't bought, the
    /// stars rose since the last visit, forceID is set and CurStar equals NeedStarCount. Example:
    /// OldStar 2, CurStar 3 and NeedStarCount 3 gray it; in every other case the colour is left as
    /// it is.
    /// </summary>
    public void setPartyLock(GameSceneID ID, Image PartyImage)
    {
        if (StoreData.Instance.IsPurchased(GameProductID.UltimateDance))
        {
            return;
        }
        if (ID != GameSceneID.PartyEntrance)
        {
            return;
        }

        if(StarData.Instance.OldStar >= StarData.Instance.CurStar)
        {
            return;
        }

        if ( StarData.Instance.forceID != null && StarData.Instance.CurStar == StarData.Instance.NeedStarCount)
        {
            Color32 grayColor = new Color32(128, 128, 128, 255);
            PartyImage.color = grayColor;
        }
    }

    /// <summary>
    /// Back is ignored while a party record is playing.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        if (PartyData.Instance.isPlayingRecord)
        {
            return false;
        }

        return base.OnBackButtonPress();
    }
}
