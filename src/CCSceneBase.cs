/*
 * Base view for game scenes. On Start it takes the current scene ID, readies the main character,
 * adds unlocked scenes to the rate-us list and wires every child CCButton to OnButtonClick. When
 * loading finishes, either through the signal or directly when arriving from LogoBack, it starts
 * the scene music, may show the lock popup, starts a duration timer keyed by lock state and logs
 * an entry event. A successful purchase can move that timer from the locked key to the unlocked
 * key. OnChangeScene runs PlayEnd, which ends the timer, restores character state, dispatches the
 * save signal and releases the animator and unused assets.
 */
using UnityEngine;
using PurchaseManager;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine.SceneManagement;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.signal.impl;
using strange.extensions.mediation.api;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;
using strange.extensions.promise.api;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using UMM;
using IModalMaskType = TabTale.IModalMaskType;
using IAPPurchaseDoneSignal = TabTale.IAPPurchaseDoneSignal;
using SoundManager = TabTale.SoundManager;
using TabTale;
using TabTale.Zenmenia;

public class CCSceneBase : CCGameView
{
    /// <summary>
    /// Lock state that the running duration key was built with; SceneTimeUpdate compares the live
    /// lock state against it to detect an unlock.
    /// </summary>
    protected  bool m_SceneLocked;
    /// <summary>
    /// Copied from GameData.CurSceneID in PlayInit and used for the music, the lock popup check and
    /// every analytics key.
    /// </summary>
    protected GameSceneID m_SceneID;
    /// <summary>
    /// Scene that both the hardware back handler and the Scene_Back button switch to, and that
    /// SetBackSceneFlurry reports.
    /// </summary>
    public GameSceneID NextSceneID;

    [Inject]
    public GameLoadLevelFinishedSignal loadFinishedSignal { get; set; }

    [Inject]
    public IAPPurchaseDoneSignal m_PurchaseDoneSignal { get;  set; }

    [Inject]
    public GameMainController m_MainController{ get;  set; }

    [Inject]
    public GameData m_GameData { get;  set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public SceneProcessSaveSignal m_ProcessSave { get; set; }

    [Inject]
    public CCPopupViewCloseSignal m_PopupViewCloseSignal { get; set; }

    [Inject]
    public OnPopupClosedSingnal m_OnPopCloseSignal { get; set; }

    [Inject]
    public GameRecordStateModel m_Record { get; set; }

    [Inject]
    public GameGoldModel m_gold { get; set; }

    /// <summary>
    /// Outside the default version, the RvRelease data in GameData is cleared before base
    /// registration runs.
    /// </summary>
    protected override void OnRegister()
    {
        if (!GameData.Instance.IsDefaultVersion)
        {
            GameData.Instance.ClearRvRelease();
        }
        base.OnRegister();
    }

    /// <summary>
    /// Each listener added here has a matching removal in RemoveListeners. Keep the two lists
    /// paired so that signals never call into a view that is gone.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        loadFinishedSignal.AddListener(OnLoadingFinished);
        m_PurchaseDoneSignal.AddListener(OnPurchasedSucceed);
        m_OnPopCloseSignal.AddListener(OnPopupClosed);
    }

    protected override void RemoveListeners()
    {
        m_PurchaseDoneSignal.RemoveListener(OnPurchasedSucceed);
        loadFinishedSignal.RemoveListener(OnLoadingFinished);
        m_OnPopCloseSignal.RemoveListener(OnPopupClosed);
        base.RemoveListeners();
    }
    /// <summary>
    /// Running CCActions on the main character are stopped before SaveState, so PlayEnd's LoadState
    /// returns the character to this resting state.
    /// </summary>
    protected virtual void PlayInit()
    {
        m_SceneID = m_GameData.CurSceneID;         
		m_CharacterManager.InitMainCharacter(); 
		CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);
        m_CharacterManager.SaveState();
		m_CharacterManager.MainCharacter.SetActive(true);
        CCBehavior.AddEntriesCount();
    }


    /// <summary>
    /// The order matters here. PlayInit must set m_SceneID before the rate-us list uses it, and
    /// PlayStart may call OnLoadingFinished, which needs the ID as well.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        PlayInit();

        if (!StoreData.Instance.IsCurSceneLock)//解锁的场景才会加入Rateus场景列表
        {
            GameData.Instance.AddRateusSceneList(m_SceneID);
        }
        PlayStart();

        string sceneName = SceneManager.GetActiveScene().name;
    }

    protected virtual void PlayStart()
    {
        // Buttons are collected once at Start, so buttons created later are not wired. Subclasses
        // adjust each button through InitButton before the click handler is attached.
        CCButton[] btns = GetComponentsInChildren<CCButton>();        
        foreach (var btn in btns)
        {
            InitButton(btn);
            btn.onClick += OnButtonClick;
        }
        // When arriving from LogoBack, the loading-finished path runs right here instead of
        // waiting for the signal.
        if (m_GameData.lastSceneId == GameSceneID.LogoBack)
        {
            OnLoadingFinished();
        }
    }
    public virtual void InitButton(CCButton pBtn)
    { }

    /// <summary>
    /// This can run from the signal and from PlayStart. Each call restarts the music, may show the
    /// lock popup and starts a new duration timer.
    /// </summary>
    public virtual void OnLoadingFinished()
    {
        CCSound.PlayBgMusic(m_SceneID);
        AddSceneLock();
        SceneTimeStart();
        SceneEntryProgressFlurry();
        StartCoroutine(CleanTranstionAssets());
    }

    /// <summary>
    /// One frame passes before the scene switch control is dropped, and another before unused
    /// assets are unloaded and a GC is forced, so the cleared reference can be reclaimed.
    /// </summary>
    private IEnumerator CleanTranstionAssets(){
        yield return new WaitForEndOfFrame();
        GameMainController.sceneSwitchControl = null;
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
 

    public virtual void SceneEntryProgressFlurry()
    {
        CCFlurry.Count("Scene_Entry", GetEntryProgressFlurry().ToArray());
    }

    /// <summary>
    /// The entry event payload is, in order: enter event, state name, progress tag and done count.
    /// Subclasses may extend the list.
    /// </summary>
    public virtual List<object> GetEntryProgressFlurry()
    {   
        List<object> flurryList = new List<object>()
        {
            CCBehavior.sceneEnterEvent,
            CCBehavior.sceneStateName,
            GetProgress(),
            CCBehavior.DoneNumber
        };
        return flurryList;
        
    }
    /// <summary>
    /// Before the first flow finishes, the tag is 1_Progress whatever the enter event is. After
    /// that, an enter event containing From_Done_Click gives 2_Progress, and anything else gives
    /// 0_Progress.
    /// </summary>
    string GetProgress()
    {
        if (!CCBehavior.FirstFlowFinished)
        {
            return "1_Progress";
        }
        else if (CCBehavior.sceneEnterEvent.Contains("From_Done_Click"))
        {
            //第二轮才用2_Progress
            return "2_Progress";
        }

        return "0_Progress";

    }

    /// <summary>
    /// Touch is re-enabled and the timer ended first, with the key built from the current lock
    /// state. Character actions are stopped before LoadState restores the state saved in PlayInit.
    /// </summary>
    protected virtual void PlayEnd()
    {
        GameMainController.Instance.SetTouchEnable(true);
        SceneTimeEnd();
		CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);
        m_CharacterManager.LoadState();
        m_ProcessSave.Dispatch();
        m_CharacterManager.MainCharacter.Animation.SetStopSound();
        m_CharacterManager.MainCharacter.SetActive(false);
        m_PopupViewCloseSignal.Dispatch();
        SceneLockManager.ClearShowTime();
        m_MainController.gameData.ClearSceneProcessData();
        // The animator plays the empty state on layer 0 at time 0 before its controller is
        // detached, then unused assets are unloaded.
        m_CharacterManager.MainCharacter.Animation.animator.Play("empty", 0, 0);
        m_CharacterManager.MainCharacter.Animation.animator.runtimeAnimatorController = null;
        Resources.UnloadUnusedAssets();
    }

    public void OnChangeScene()
    {
        PlayEnd();
    }



    /// <summary>
    /// The lock popup appears only for locked scenes other than PartyEntrance.
    /// </summary>
    void AddSceneLock()
    {
        if (m_StoreData.IsCurSceneLock && m_SceneID != GameSceneID.PartyEntrance)
        {
            m_MainController.ShowPopup("Panel_SceneLock", IModalMaskType.NonMasked);
        }
    }

    /// <summary>
    /// Every path returns true, so the back press always counts as handled. It navigates only when
    /// touch is enabled and no popup is showing.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        if (!m_MainController.GetTouchEnable())
        {
            return true;
        }

        if (m_MainController.isPopupShowing)
        {
            return true;
        }

        SetBackSceneFlurry();
        ChangeScene(NextSceneID);
        return true;
    }

    /// <summary>
    /// The duration key depends on lock state, so m_SceneLocked records which key was started.
    /// </summary>
    protected virtual void SceneTimeStart()
    {
        CCFlurry.CountSceneEntry(m_SceneID);   
        m_SceneLocked = m_StoreData.IsCurSceneLock ; 
        CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    /// <summary>
    /// Only a change from locked to unlocked matters. For example, if oriLock is true and the store
    /// now reports unlocked, the locked key is ended and the unlocked key started. Any other
    /// combination leaves the timer running.
    /// </summary>
    void SceneTimeUpdate()
    {
        bool oriLock = m_SceneLocked;
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        if (oriLock && !m_SceneLocked)
        {
            CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, oriLock));
            CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
        }
    }

    protected virtual void SceneTimeEnd()
    {
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }


    /// <summary>
    /// GoStore and ItemStore open the same store popup, chosen by version. ItemStore then relies on
    /// a MainStoreManager being in the scene once ShowPopup returns, and sets its curButtonID.
    /// </summary>
    protected virtual void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Scene_Back:
                SetBackSceneFlurry();
                ChangeScene(NextSceneID);
                break;
            case GameButtonID.GoStore:
                if (GameData.Instance.IsDefaultVersion)
                {
                    m_MainController.ShowPopup(PlayerKey.Store_MainStore, IModalMaskType.NonMasked);
                }
                else
                {
                    m_MainController.ShowPopup("Panel_MainStore_BType", IModalMaskType.NonMasked);
                }
                break;
            case GameButtonID.ItemStore:
                if (GameData.Instance.IsDefaultVersion)
                {
                    m_MainController.ShowPopup(PlayerKey.Store_MainStore, IModalMaskType.NonMasked);
                }
                else
                {
                    m_MainController.ShowPopup("Panel_MainStore_BType", IModalMaskType.NonMasked);
                }
                GameObject.FindObjectOfType<MainStoreManager>().curButtonID = GameButtonID.ItemStore;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// For LogoBack the default back action runs first. EnterScene is called for every ID.
    /// </summary>
    protected virtual void ChangeScene(GameSceneID ID)
    {
        if (ID == GameSceneID.LogoBack)
        {
            backButtonService.DefaultBackButtonAction();
        }
        GameMainController.EnterScene(ID);
    }


    protected virtual void OnPopupClosed(string popupkey)
    {
    }

    /// <summary>
    /// Only successful purchases reach SceneTimeUpdate, which switches timers if the purchase
    /// unlocked the current scene.
    /// </summary>
    protected virtual void OnPurchasedSucceed(TabTale.PurchaseIAPResult result)
    {
        if (result.result != IAPResult.Success)
        {
            return;
        }
        SceneTimeUpdate();        
    }

    /// <summary>
    /// Records a From_Other enter state targeting NextSceneID before back navigation leaves the
    /// scene.
    /// </summary>
    protected virtual void SetBackSceneFlurry()
    {
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, NextSceneID);
    }
}
