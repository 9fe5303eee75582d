/*
 * Drives the dance-design screen. It slides the skill list and the dance list in or out as the
 * party dance step changes, and it fills dance-list slots by flying a copy of the chosen item into
 * place. It enables okButton once the count of filled slots reaches the number of available slots.
 * State is shared through the PartyData singleton, whose signals it subscribes to in OnRegister
 * and drops in OnUnRegister. Start lays out the skill grid and then applies the hidden layout by
 * calling ProcessDanceStepEvent with DanceStep.None. After a slot is filled,
 * checkDesignDanceOverSignal makes CheckDesignDanceOverEvent recount slots and toggle the button,
 * its particle effect and the guide hand.
 */
using TabTale.Plugins;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;

public class DesignDanceManager : GameView
{
    private class DanceSkillData
    {
        public Vector2 targetScreenPos;
        public Texture2D targetUITexture;
        public int targetAnimIndex;
        public DanceSkillData(Vector2 pPos, Texture2D pTexture, int pIndex)
        {
            this.targetScreenPos = pPos;
            this.targetUITexture = pTexture;
            this.targetAnimIndex = pIndex;
        }
    }
    public GameObject danceListParent;
    public GameObject skillListParent;
    public GameObject PlayAnimStepButton;
    public CCButton BackToDesignStageButton;
    public float showPosY = 306;
    public float hidePosY = 450;
    /// <summary>
    /// Button whose hand tip is currently shown. Null means no tip is tracked, and
    /// HideDesignDanceButtonTip then does nothing.
    /// </summary>
    GameObject m_CurrTipsButtonGo;
    List<DanceSkillData> listDanceSkillDatas;

    #region Signal Injections
    [Inject]
    public PartyStepControlSignal danceStepSignal { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameData mGameData { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameCommonNameButtonSignal nameButtonSignal { get; set; }

    /// <summary>
    /// True only while the current step is DanceStep.DesignDance; it is set at the top of
    /// ProcessDanceStepEvent.
    /// </summary>
    private bool isSelfStep
    {
        get;
        set;
    }


    private PartyData gameData
    {
        get
        {
            return PartyData.Instance;
        }
    }

    /// <summary>
    /// Reads the saved guide flag "fisrt_guide_danceMove" under that exact key. While it is true,
    /// entering the design step points the skill tip at item 0.
    /// </summary>
    private bool NeedGuideSkill
    {
        get
        {
            return GameMainController.Instance.gameRecord.GetGuideEnable("fisrt_guide_danceMove");
        }
    }
    /// <summary>
    /// True once the "firstguide_map_party" guide flag is disabled. While it is false,
    /// CheckDesignDanceOverEvent also shows or hides the guide hand on okButton.
    /// </summary>
    private bool GuideOver
    {
        get
        {
            return !GameMainController.Instance.gameRecord.GetGuideEnable("firstguide_map_party");
        }
    }
    #endregion
    /// <summary>
    /// Each listener added here has a matching RemoveListener in OnUnRegister. Adding one without
    /// the other would leave a handler on the shared PartyData signals after this view is gone.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();

        danceStepSignal.AddListener(ProcessDanceStepEvent);
        gameData.checkDesignDanceOverSignal.AddListener(this.CheckDesignDanceOverEvent);
        gameData.initDanceListItemDataSignal.AddListener(this.ProcessInitDanceListItemData);
        gameData.showDanceStepTipSignal.AddListener(this.onShowTipEvent);
        gameData.hideDanceStepTipSignal.AddListener(this.onHideTipEvent);
        gameData.feedTipHandFinishedSignal.AddListener(this.onTipFinishedEvent);
        nameButtonSignal.AddListener(ProcessNameButtonClick);
    }

    void Start()
    {
        listDanceSkillDatas = new List<DanceSkillData>();

        gameData.curDanceListIndex = 0;

        // Panels start off-screen: the skill list below at -500 and the dance list above at 500.
        // The two buttons start at their non-design X positions, and the ProcessDanceStepEvent
        // call at the end of Start tweens from here.
        CCPosition.SetLocal_Y(skillListParent.transform, -500);
        CCPosition.SetLocal_X(BackToDesignStageButton.transform, -63);
        CCPosition.SetLocal_X(PlayAnimStepButton.transform, 63);
        CCPosition.SetLocal_Y(danceListParent.transform, 500);



        //init scaler
        CanvasScaler pCanvasScaler = skillListParent.GetComponentInParent<CanvasScaler>();
        // Despite its name, pHeight first holds the canvas width, which becomes the scroll view
        // width.
        float pHeight = pCanvasScaler.GetComponent<RectTransform>().GetWidth();
        
        ScrollRect pScroll = skillListParent.GetComponentInChildren<ScrollRect>();
        pScroll.GetComponent<RectTransform>().SetWidth(pHeight);
        GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        // Grid width is the cells plus the gaps between them. For example, 5 children 100 wide
        // with spacing 10 give 500 + 4*10 = 540.
        pHeight = pGrid.cellSize.x * pGrid.transform.childCount + pGrid.spacing.x * (pGrid.transform.childCount - 1);
        pGrid.GetComponent<RectTransform>().SetWidth(pHeight);
        // The grid is shifted right by its own width, and the scroll position is then reset to its
        // left end (normalized 0).
        pGrid.GetComponent<RectTransform>().localPosition = Vector3.right * pHeight;
        pScroll.horizontalNormalizedPosition = 0f;
        // The button starts disabled: its scale is reset, raycasts are off, its first child is
        // shown at scale one and any tip is hidden.
        EnableDesignDanceButton(okButton, false, true);
        
        ProcessDanceStepEvent(DanceStep.None);
    }

    protected override void OnUnRegister()
    {
        // Clearing the full flag makes the next CheckDesignDanceOverEvent compare against false.
        // If the screen reopens with every slot filled, the state then counts as changed and the
        // button is enabled again.
        gameData.designDanceIsFull = false;
        gameData.initDanceListItemDataSignal.RemoveListener(this.ProcessInitDanceListItemData);
        danceStepSignal.RemoveListener(ProcessDanceStepEvent);
        gameData.checkDesignDanceOverSignal.RemoveListener(this.CheckDesignDanceOverEvent);
        gameData.showDanceStepTipSignal.RemoveListener(this.onShowTipEvent);
        gameData.hideDanceStepTipSignal.RemoveListener(this.onHideTipEvent);
        gameData.feedTipHandFinishedSignal.RemoveListener(this.onTipFinishedEvent);
        nameButtonSignal.RemoveListener(ProcessNameButtonClick);
        base.OnUnRegister();
    }

    /// <summary>
    /// Runs for every step change and once from Start with DanceStep.None. Only DesignDance shows
    /// the skill list, while both DesignDance and PlayDance show the dance list.
    /// </summary>
    private void ProcessDanceStepEvent(DanceStep pStep)
    {
        isSelfStep = pStep == DanceStep.DesignDance;

        if (isSelfStep)
        {
            LeanTween.moveLocalY(skillListParent, -327, 0.2f);
            // The two buttons swap X positions (63 and -63) between the design step and every
            // other step.
            BackToDesignStageButton.transform.SetLocal_X(63);
            PlayAnimStepButton.transform.SetLocal_X(-63);
        }
        else
        {
            LeanTween.moveLocalY(skillListParent, -500, 0.2f);
            BackToDesignStageButton.transform.SetLocal_X(-63);
            PlayAnimStepButton.transform.SetLocal_X(63);
        }
        // The dance list sits at 319 for the design and play steps and moves up to 500 for any
        // other step.
        var vPosY = (pStep == DanceStep.DesignDance || pStep == DanceStep.PlayDance) ? 319 : 500;
        LeanTween.moveLocalY(danceListParent, vPosY, 0.2f);


        if (isSelfStep)
        {
            if (!isProcessingFlurry)
            {
                isProcessingFlurry = true;
            }

            // Each time the design step is entered, -1 clears the skill selection and the scroll
            // returns to its start.
            gameData.curDanceSkillSelectSignal.Dispatch(-1);
            ScrollRect pScroll = skillListParent.GetComponentInChildren<ScrollRect>();
            pScroll.horizontalNormalizedPosition = 0f;
            if (NeedGuideSkill)
            {
                gameData.showSkillItemTipSignal.Dispatch(0);
            }
        }
        else
        {
            // Leaving the design step clears the skill tip with -1 and hides the okButton hand
            // tip.
            gameData.showSkillItemTipSignal.Dispatch(-1);
            HideDesignDanceButtonTip();
            if (isProcessingFlurry)
            {
                isProcessingFlurry = false;
            }
            if (pStep == DanceStep.PlayDance)
            {
                // On entering PlayDance, the selected skill index is set to -100 and broadcast to
                // listeners.
                gameData.curDanceSkillIndex = -100;
                gameData.curDanceSkillSelectSignal.Dispatch(gameData.curDanceSkillIndex);
            }
        }
    }

    /// <summary>
    /// Counts the slots in designDanceDataArray holding 0 or more; a negative value marks an empty
    /// slot. The screen counts as full when that count reaches listAvailableDanceItem.Count, and
    /// preview is allowed from 4 filled slots. For example, 6 available slots and 4 filled give
    /// preview true and full false.
    /// </summary>
    private void CheckDesignDanceOverEvent()
    {
        var pLastState = gameData.designDanceIsFull;
        var pLastPreviewState = gameData.designDanceCanPreview;

        var pDanceData = gameData.designDanceDataArray;
        var pIndex = 0;
        for (var vi = 0; vi < pDanceData.Length; vi++)
        {
            if (pDanceData[vi] < 0)
            {
                continue;
            }
            pIndex++;
        }
        gameData.designDanceIsFull = pIndex >= gameData.listAvailableDanceItem.Count;
        gameData.designDanceCanPreview = pIndex >= 4;
        // The button and the guide hand change only when the full state flips. Repeated checks
        // with the same result therefore do not restart the button tween or spawn another particle
        // effect.
        if (pLastState != gameData.designDanceIsFull)
        {
            EnableDesignDanceButton(okButton, gameData.designDanceIsFull, true);
            if (!GuideOver)
            {
                if (gameData.designDanceIsFull)
                {
                    GameMainController.Guide.ShowHandClick(okButton.transform.position);
                }
                else
                {
                    GameMainController.Guide.HideHandClick();
                }
            }
        }
    }

    /// <summary>
    /// Loops the scale between the current value and 1.1, one second each way, until
    /// LeanTween.cancel runs on the object.
    /// </summary>
    private void PingpongDesignDanceButton(GameObject buttonGo)
    {
        LeanTween.scale(buttonGo, Vector3.one * 1.1f, 1.0f).setLoopPingPong();
    }

    public GameObject tipShield;
    public GameObject effectParent;
    public GameObject particleEffect;
    public GameObject okButton;
    bool isDesignDance = false;

    /// <summary>
    /// Any running tween on the button is cancelled first, so the ping-pong loop cannot fight the
    /// new scale. When disabled, the button gets scale one, raycasts off and its first child at
    /// scale one. When enabled, raycasts are on, the first child is hidden at scale zero, a
    /// particle copy is spawned at the button, and an elastic tween to scale one then starts the
    /// ping-pong loop. tipSelf controls whether the hand tip is shown or hidden as well.
    /// </summary>
    private void EnableDesignDanceButton(GameObject buttonGo, bool enabled, bool tipSelf)
    {
        LeanTween.cancel(buttonGo);
        if (!enabled)
        {
            buttonGo.transform.localScale = Vector3.one;
            buttonGo.GetComponent<Image>().raycastTarget = false;
            buttonGo.transform.GetChild(0).localScale = Vector3.one;
            if (tipSelf)
            {
                HideDesignDanceButtonTip();
            }
            return;
        }
        buttonGo.transform.localScale = Vector3.one;
        buttonGo.GetComponent<Image>().raycastTarget = true;
        buttonGo.transform.GetChild(0).localScale = Vector3.zero;
        var pEffect = Instantiate(particleEffect) as GameObject;
        pEffect.layer = buttonGo.layer;
        pEffect.transform.localScale = Vector3.one;
        pEffect.transform.position = buttonGo.transform.position;
        LeanTween.scale(buttonGo, Vector3.one * 1.0f, 1.0f).setEase(LeanTweenType.easeOutElastic).onComplete = () =>
        {
            PingpongDesignDanceButton(buttonGo);
        };
        if (tipSelf)
        {
            ShowDesignDanceButtonTip(buttonGo);
        }
    }

    /// <summary>
    /// Does nothing unless both ends are set. The source is cloned under effectParent and
    /// pData.fromTrans is rewritten to the clone, so the coroutine moves and destroys only the copy
    /// while the original stays in place.
    /// </summary>
    private void ProcessInitDanceListItemData(DesignDanceEffectData pData)
    {
        if (pData.fromTrans == null || pData.toTrans == null)
        {
            return;
        }
        var pEffectObj = Instantiate(pData.fromTrans.gameObject) as GameObject;
        pEffectObj.transform.SetParent(effectParent.transform);
        pEffectObj.transform.localScale = Vector3.one;
        pEffectObj.transform.position = pData.fromTrans.position;
        pData.fromTrans = pEffectObj.transform;
        StartCoroutine(ProcessEffectFinished(pData));
    }

    /// <summary>
    /// The 0.3 s wait matches the tween length, so the slot is filled after the copy arrives.
    /// checkDesignDanceOverSignal follows initDanceListItemSignal so the recount sees the new slot
    /// value.
    /// </summary>
    private IEnumerator ProcessEffectFinished(DesignDanceEffectData pTargetData)
    {
        #region effect
        LeanTween.move(pTargetData.fromTrans.gameObject, pTargetData.toTrans.position, 0.3f);
        yield return new WaitForSeconds(0.3f);
        #endregion
        
        gameData.initDanceListItemSignal.Dispatch(pTargetData.targetIndex, pTargetData.targetImage, pTargetData.targetAnimIndex, pTargetData.isAdvanced);
        Destroy(pTargetData.fromTrans.gameObject);
        pTargetData = null;
        gameData.checkDesignDanceOverSignal.Dispatch();
    }

    /// <summary>
    /// Marks a teach step and waits 0.3 s, then waits until IsDelayShowHandTip clears. It turns off
    /// raycasts on the grid's Image while the skill tip is shown at 0 and cleared with -1, then
    /// turns them back on one frame later.
    /// </summary>
    private IEnumerator StartShowDragTip()
    {
        gameData.IsTeachStep = true;
        yield return new WaitForSeconds(0.3f);
        while (gameData.IsDelayShowHandTip)
        {
            yield return new WaitForEndOfFrame();
        }
        GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
        pGrid.GetComponent<Image>().raycastTarget = false;
        gameData.showSkillItemTipSignal.Dispatch(0);
        gameData.showSkillItemTipSignal.Dispatch(-1);
        yield return new WaitForEndOfFrame();
        gameData.IsTeachStep = false;
        pGrid.GetComponent<Image>().raycastTarget = true;
    }

    bool isProcessingFlurry = false;
    bool showTip = false;
    Coroutine showTipCoro;
    static Dictionary<string, int> bgr;
    private void onShowTipEvent(DanceStep pStep)
    {

    }

    private void onHideTipEvent(DanceStep pStep)
    {
        showTip = false;
    }

    /// <summary>
    /// Hides any previous tip first, so only one button is tracked at a time. Tip id 3 is the same
    /// value used by hideFeedTipHandSignal and onTipFinishedEvent, and both array entries are the
    /// button's position.
    /// </summary>
    private void ShowDesignDanceButtonTip(GameObject buttonGo)
    {
        if (buttonGo == null)
        {
            return;
        }
        HideDesignDanceButtonTip();
        m_CurrTipsButtonGo = buttonGo;
        gameData.showFeedTipHandSignal.Dispatch(3, false, new Vector3[] { buttonGo.transform.position, buttonGo.transform.position });
    }

    /// <summary>
    /// Does nothing when no tip is tracked. Otherwise it clears the tracked button, hides tip 3,
    /// resets handledTool and stops any pending re-show coroutine.
    /// </summary>
    private void HideDesignDanceButtonTip()
    {
        if (m_CurrTipsButtonGo == null)
        {
            return;
        }
        m_CurrTipsButtonGo = null;
        gameData.hideFeedTipHandSignal.Dispatch(3);
        handledTool = false;
        if (showTipCoro != null)
        {
            StopCoroutine(showTipCoro);
        }
    }

    /// <summary>
    /// Reacts only to tip 3 while a button is tracked. It restarts the timer coroutine so that only
    /// one re-show wait runs at a time.
    /// </summary>
    private void onTipFinishedEvent(int pIndex)
    {
        if (pIndex != 3)
        {
            return;
        }
        if (m_CurrTipsButtonGo == null)
        {
            return;
        }
        if (showTipCoro != null)
        {
            StopCoroutine(showTipCoro);
        }
        showTipCoro = StartCoroutine(ShowTipAfterUnhandleTime());
    }

    /// <summary>
    /// Shows the tip again unhandleTime seconds after it finished. For example, with 5 and
    /// Time.time at 12, the tip reappears on the first frame after 17. The re-show call reaches
    /// HideDesignDanceButtonTip, which stops this coroutine through showTipCoro.
    /// </summary>
    private IEnumerator ShowTipAfterUnhandleTime()
    {
        float pTimeCount = Time.time + unhandleTime;
        handledTool = false;
        bool pWork = false;
        while (!handledTool)
        {
            if (pTimeCount < Time.time && !pWork)
            {
                ShowDesignDanceButtonTip(m_CurrTipsButtonGo);
                handledTool = true;
                pWork = true;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    bool handledTool = false;
    /// <summary>
    /// Seconds to wait after tip 3 finishes before showing it again.
    /// </summary>
    public float unhandleTime = 5;

    /// <summary>
    /// The button names "PlayDancePreivew" and "DanceComplete" hide the okButton tip; any other
    /// name is ignored.
    /// </summary>
    private void ProcessNameButtonClick(string pButtonName)
    {
        switch (pButtonName)
        {
            case "PlayDancePreivew":
            case "DanceComplete":
                HideDesignDanceButtonTip();
                break;

        }
    }
}
