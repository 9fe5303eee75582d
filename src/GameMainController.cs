/*
 * Acts as the game's central MonoBehaviour, reachable through a static Instance that is set in
 * Start. It picks the A/B group from a stored record or the loaded external configuration, limits
 * interstitials in the first session, and caches the UI camera, the UI canvas and the scene
 * manager by lazy lookup. It also pauses and resumes time, clears rewarded-video state after a
 * long loss of focus, and routes social calls through the injected social service: sign-in,
 * leaderboards and achievement milestones. Dependencies arrive as [Inject] properties, and static
 * members such as Record, SceneStaus and SceneManager only work once Start has set Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stores;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TabTale.Plugins.PSDK;
using TabTale;
using TabTale.Zenmenia;

public class GameMainController : GameView
{
	/// <summary>
	/// Set in Start; the static accessors below dereference it, so they fail if read before Start
	/// runs.
	/// </summary>
	public static GameMainController Instance;
	private Transform canvasDialogTrans;

    /// <summary>
    /// Static, so the guide manager created by the Guide getter is shared and built at most once
    /// while it stays non-null.
    /// </summary>
    private static CCGuideManager m_Guide;
    [SerializeField]
    private ScreenMaskControl m_ScreenMask;
    [SerializeField]
    private FingerGestures m_FingerGestures;
    [SerializeField]
    private CCInterstitialControl m_Interstitial;
    private String indicatorText = String.Empty;

    [Inject]
    public GameRecordStateModel gameRecord { get; set; }
    
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public NetworkCheck networkCheck { get; set; }
    [Inject]
    public IModalityManager m_PopManager { get; set;}
    
    public static GameRecordStateModel Record
    {
        get { return Instance.gameRecord; }
    }

	/// <summary>
	/// Guards OnConfigurationLoaded so that only the first configuration event decides the group.
	/// </summary>
	private bool haveGetCallBack = false;

    public CCInterstitialControl Interstitial
    {
        get { return m_Interstitial; }
    }


	/// <summary>
	/// Keeps StartActivityIndicator and StopActivityIndicator from starting or stopping the native
	/// indicator twice in a row.
	/// </summary>
	private bool mIndicatorIsShowing = false;

	protected override void AddListeners ()
	{
		// The base listeners are registered first, then the configuration event is subscribed,
		// then the stored group is applied at once so a group is set before any configuration
		// arrives.
		base.AddListeners();
		PsdkEventSystem.Instance.onConfigurationLoaded += OnConfigurationLoaded;
		SetlocationType();
	}
    
	protected override void RemoveListeners ()
	{
		// The null check lets teardown proceed when the event system instance is already gone, as
		// can happen during shutdown.
		if (PsdkEventSystem.Instance != null) 
		{
			PsdkEventSystem.Instance.onConfigurationLoaded -= OnConfigurationLoaded;
		}
		base.RemoveListeners ();
	}

    protected override void Start()
    {
		// Instance is assigned before base.Start(), so static accessors such as Record or
		// SceneStaus already resolve during it.
		Instance = this;
        base.Start();
        gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;

		Debug.LogWarning("Is App New Installed ? " + gameData.AppIsNewInstalled + " Current Version : " + gameRecord.AppVersion);
        shouldShowInsterstitial = true;
        // In the first session interstitials are blocked, and LimitInsterstitialShow re-enables
        // them after a delay; later sessions allow them from the start.
        if (CCBehavior.SessionNumber == 1)
        {
            shouldShowInsterstitial = false;
            StartCoroutine(LimitInsterstitialShow());
        }
        gameData.Init();
        AddBehavior();
    }


/// <summary>
/// Holds the time scale saved by PauseGame so ResumeGame can restore it.
/// </summary>
private float CurTimeScale = 1.0f;
	/// <summary>
	/// Applies the group saved by gameData; GetRecordGpType fills lp_type through ref and returns
	/// false when nothing is stored, leaving CurGpType as it was. Values other than "A" or "B" also
	/// leave it unchanged.
	/// </summary>
	private void SetlocationType()
	{
		String lp_type = string.Empty;
			if (!gameData.GetRecordGpType(ref lp_type)) {	
				return;
			}
				Debug.LogError("--------record type------" + lp_type);
		switch(lp_type)
		{
		case "A":
			gameData.CurGpType = GPType.A;
			break;
		case "B":
			gameData.CurGpType = GPType.B;
			break;
		}
	}
	/// <summary>
	/// Only the first call does any work. The experiment group is upper-cased, so "a" or "b" count
	/// as A or B. Any other value falls back to the stored group; if none is stored, CurGpType
	/// keeps whatever SetlocationType set.
	/// </summary>
	private void OnConfigurationLoaded()
	{
		if (haveGetCallBack) {
			return;
		}
		haveGetCallBack = true;
		Debug.LogError("---------OnConfigurationLoaded--------");
		String lp_type = PSDKMgr.Instance.GetExternalConfiguration().GetExperimentGroup();
		lp_type = lp_type.ToUpper ();
		Debug.LogError("---------locationkey:---" + lp_type);
		if (!lp_type.Equals ("A") && !lp_type.Equals ("B")) {	
			if (!gameData.GetRecordGpType (ref lp_type)) 
				return;
			Debug.LogError("---------read recod key value:---" + lp_type);
		}	
		switch(lp_type)
		{
		case "A":
			gameData.CurGpType = GPType.A;
			break;
		case "B":
			gameData.CurGpType = GPType.B;
			break;
		}
	}

    
	/// <summary>
	/// Static backing field shared by every reader; the setter below also broadcasts each change.
	/// </summary>
	protected static SceneStatus m_SceneStaus = SceneStatus.Play;
	[Inject] public SceneStatusChangedSingal m_StatusChangedSignal {get;set;}
    public static SceneStatus SceneStaus
    {
        get
        {
            return m_SceneStaus;
        }
		// Every assignment dispatches the signal, even when the value is unchanged, and it needs
		// Instance to be set.
		set{
			m_SceneStaus = value;
			Instance.m_StatusChangedSignal.Dispatch(value);
		}
    }
    /// <summary>
    /// Returns true for every status except Play.
    /// </summary>
    public static bool StatusEnableTouch()
    {
        return !(SceneStaus == SceneStatus.Play);
    }

    void OnApplicationQuit()
    {
        SendAppClosedFlurry();
    }
    private void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            SendAppClosedFlurry();
        }
    }

    /// <summary>
    /// Called on quit and on pause, so a backgrounded app reports the event too. It is skipped when
    /// no CCSceneBase can be found, and otherwise sends the scene's entry progress as the event
    /// parameters.
    /// </summary>
    private void SendAppClosedFlurry()
    {
        if (SceneManager == null)
        {
            return;
        }
        CCFlurry.Count("App_Closed", SceneManager.GetEntryProgressFlurry().ToArray());
    }
    /// <summary>
    /// A second call while the indicator is showing is ignored, including its text;
    /// StopActivityIndicator must run before a new text is taken.
    /// </summary>
    public void StartActivityIndicator(String pIndicatorText)
	{
		if (mIndicatorIsShowing)
		{
			return;
		}
		mIndicatorIsShowing = true;
		indicatorText = pIndicatorText;
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
	}

	public void StopActivityIndicator()
	{
		if (!mIndicatorIsShowing)
		{
			return;
		}
		mIndicatorIsShowing = false;
		indicatorText = String.Empty;
			Handheld.StopActivityIndicator();
	}

	/// <summary>
	/// On iPhone and Android it tests the first touch's finger id, so it expects at least one
	/// active touch when read there; other platforms test the mouse pointer.
	/// </summary>
	public bool IsUITouched
    {
		get 
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) 
			{
				return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
			}
			else
			{
				return EventSystem.current.IsPointerOverGameObject();
			}

		}
    }

    public bool shouldShowInsterstitial { get; set; }
    /// <summary>
    /// Waits 60 * 3 = 180 seconds of game time from the call, checking at the end of each frame,
    /// then allows interstitials. Because Time.time stops advancing while timeScale is 0, a paused
    /// game extends the wait.
    /// </summary>
    IEnumerator LimitInsterstitialShow()
    {
        float pLimitTime = Time.time + 60 * 3;
        while (pLimitTime > Time.time)
        {
            yield return new WaitForEndOfFrame();
        }
        shouldShowInsterstitial = true;
    }

    /// <summary>
    /// Allows only one scene switch at a time: further calls are ignored until sceneSwitchControl
    /// is set back to null.
    /// </summary>
    public static void EnterScene(GameSceneID ID)
    {
        if (sceneSwitchControl != null)
        {
            return;
        }
        sceneSwitchControl = SceneSwitchControl.Create(ID);
    }

    public static SceneSwitchControl sceneSwitchControl;

    public void SetTouchEnable(bool enable)
    {
        m_ScreenMask.SetTouchEnable(enable);
    }
    /// <summary>
    /// True when the screen mask is absent, mirroring SetTouchEnable.
    /// </summary>
    public bool GetTouchEnable()
    {
        return !m_ScreenMask.IsMaskPresent;
    }

    public void SetFingerEnable(bool enable)
    {
        m_FingerGestures.enabled = enable;
    }
    public void ShowPopup(string name)
    {
        m_PopManager.Add(new AppModalHandle(name), true, false);
    }

    public void ShowPopup(string name, IModalMaskType maskType)
    {
        m_PopManager.Add(new AppModalHandle(name, maskType), true, false);
    }

    public bool isPopupShowing
    {
        get
        {
            return m_PopManager.IsModalPresent;
        }
    }
    public Camera m_UICamera;
    public GameObject m_CanvasUI;
    public CCSceneBase m_SceneManager;
    /// <summary>
    /// Lazily finds the camera tagged "UICamera" and caches it on Instance; the setter replaces the
    /// cached value, and a null assignment makes the next read search again.
    /// </summary>
    public static Camera UICamera
    {
        get
        {
            if (Instance.m_UICamera == null)
            {
                Instance.m_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            }
            return Instance.m_UICamera;
        }
        set
        {
            Instance.m_UICamera = value;
        }
    }

    /// <summary>
    /// Same lazy find-and-cache pattern as UICamera, using the "Canvas_UI" tag.
    /// </summary>
    public static GameObject Canvas_UI
    {
        get
        {
            if (Instance.m_CanvasUI == null)
            {
                Instance.m_CanvasUI = GameObject.FindWithTag("Canvas_UI");
            }
            return Instance.m_CanvasUI;
        }
        set
        {
            Instance.m_CanvasUI = value;
        }
    }
    /// <summary>
    /// Finds the first CCSceneBase in the scene when none is cached; it may stay null, which
    /// SceneManagerRoot and SendAppClosedFlurry check.
    /// </summary>
    public static CCSceneBase SceneManager
    {
        get
        {
            if (Instance.m_SceneManager == null)
            {
                Instance.m_SceneManager = GameObject.FindObjectOfType<CCSceneBase>();
            }
            return Instance.m_SceneManager;
        }
        set
        {
            Instance.m_SceneManager = value;
        }
    }

    public static Transform SceneManagerRoot
    {
        get
        {
            if (SceneManager == null)
            {
                return null;
            }
            return SceneManager.transform;
        }
    }

    /// <summary>
    /// Creates the guide manager once, parented to the "Canvas_UI" object, or if that tag is
    /// missing to the first Canvas under the UI camera.
    /// </summary>
    public static CCGuideManager Guide
    {
        get
        {
            if (m_Guide == null)
            {
                GameObject pCanvas = GameObject.FindGameObjectWithTag("Canvas_UI");
                Transform pTrans = pCanvas != null ? pCanvas.transform : null;
                if (pTrans == null)
                {
                    pTrans = UICamera.GetComponentInChildren<Canvas>().transform;
                }
                m_Guide = CCGuideManager.Create(pTrans);
            }
            return m_Guide;
        }
    }

    /// <summary>
    /// Changes only the alpha of the dialog mask image and keeps its colour, so the default of 0
    /// makes the mask fully transparent; ResetCommonMaskAlpha restores it.
    /// </summary>
    public static void SetCommonMaskAlpha(float pAlpha = 0.0f)
    {
        ModalsCanvas modal = GameObject.Find("DialogCanvas").GetComponentInChildren<ModalsCanvas>();
        Image pImage = modal.mask.GetComponent<Image>();
        Color pColor = pImage.color;
        pImage.color = new Color(pColor.r, pColor.g, pColor.b, pAlpha);
    }

    public static void ResetCommonMaskAlpha()
    {
        ModalsCanvas modal = GameObject.Find("DialogCanvas").GetComponentInChildren<ModalsCanvas>();
        Image pImage = modal.mask.GetComponent<Image>();
        Color pColor = pImage.color;
        pImage.color = new Color(pColor.r, pColor.g, pColor.b, 0.6431373f);     //164f / 255f
    }

    /// <summary>
    /// Hosts CCBehavior on a new child object so it lives and dies with this controller.
    /// </summary>
    private void AddBehavior()
    {
        GameObject pBehaviorInfo = new GameObject("BehaviorInfo");
        pBehaviorInfo.transform.parent = transform;
        pBehaviorInfo.AddComponent<CCBehavior>();
    }

    /// <summary>
    /// Saves the current scale before zeroing it. A second PauseGame before ResumeGame saves 0, and
    /// ResumeGame would then restore 0.
    /// </summary>
    public void PauseGame()
    {
        CurTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = CurTimeScale;
    }
    
    [Inject] public UpdateRvButtonSignal refreshRvSignal { get; set; }
    
    private bool m_OnFocus;
    DateTime m_LoseFocusTime;
    /// <summary>
    /// When focus returns more than 5 minutes after it was lost, rewarded-video state is cleared
    /// and the button refresh signal is sent. Before any loss of focus m_LoseFocusTime is
    /// DateTime.MinValue, so the first focus gain always passes the check.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(focusStatus)
        {
            if((DateTime.Now - m_LoseFocusTime).TotalMinutes > 5)
            {
                GameData.Instance.ClearRvRelease();
                if (refreshRvSignal != null)
                {
                    refreshRvSignal.Dispatch();
                }
            }
        }
        else
        {
            m_LoseFocusTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Returns a new RecordVideoData with its default values; nothing random is set here.
    /// </summary>
    public RecordVideoData CreateRandomVideoData()
    {
        RecordVideoData pData = new RecordVideoData();
        return pData;
    }

    [Inject] public ISocialService socialService { get; set; }
    [Inject] public LeaderboardConfigModel leaderboardConfigModel { get; set; }
    [Inject] public AchievementsConfigModel achieveConfigModel { get; set; }
    [Inject] public TabTale.RequestShowLeaderboardSignal showLeaderboardSignal { get; set; }
    [Inject] public TabTale.RequestShowAchievementsSignal showAchievementsSignal { get; set; }

    private bool hasAuthenticated = false;
    /// <summary>
    /// Each call adds another onAuthenticateEvent handler, so repeated calls make the handler run
    /// more than once per event.
    /// </summary>
    public void ProcessAuthenticateGameCenter()
    {
        socialService.onAuthenticateEvent += onAuthenticateEvent;
        StartCoroutine(AuthenticateGameCenter());
    }

    /// <summary>
    /// Polls the connection every half second until it is available, then starts the social service
    /// only if it is not already authenticated.
    /// </summary>
    IEnumerator AuthenticateGameCenter()
    {
        bool pHasNet = networkCheck.HasInternetConnection();
		while (!pHasNet)
		{
			yield return new WaitForSeconds(0.5f);
			pHasNet = networkCheck.HasInternetConnection();
		}
        if (!socialService.IsAuthenticated)
        {
            socialService.Init();
        }
    }

    /// <summary>
    /// On success it posts the current CharacterFans to the "leaderboard_prom_queen" leaderboard,
    /// then records the service's authenticated state.
    /// </summary>
    private void onAuthenticateEvent(bool success)
    {
        Debug.LogWarning("onAuthenticateEvent " + success );
        if (success)
        {
            SetLeaderboardScore("leaderboard_prom_queen", gameData.CharacterFans);
            hasAuthenticated = socialService.IsAuthenticated;
        }
    }

    /// <summary>
    /// Without a connection it shows the no-internet popup. When not authenticated it starts
    /// authentication and shows a popup instead of the leaderboard, so the player has to tap again
    /// after signing in.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (networkCheck.HasInternetConnection())
        {
            Debug.Log("PassedConnectionCheck");

            if (socialService.IsAuthenticated)
            {
                Debug.Log("LeaderBoardButton.IsAuthenticated");
                showLeaderboardSignal.Dispatch();
            }
            else
            {
                socialService.Authenticate();
                ShowPopup("NoSocialServicePopup", IModalMaskType.NonMasked);
            }
        }
        else
        {
            ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    /// <summary>
    /// Same flow as ShowLeaderboard, but it dispatches the achievements signal.
    /// </summary>
    public void ShowAchievements()
    {
        if (networkCheck.HasInternetConnection())
        {
            Debug.LogError("PassedConnectionCheck");

            if (socialService.IsAuthenticated)
            {
                Debug.LogError("LeaderBoardButton.IsAuthenticated");
                showAchievementsSignal.Dispatch();
            }
            else
            {
                socialService.Authenticate();
                ShowPopup("NoSocialServicePopup", IModalMaskType.NonMasked);
            }
        }
        else
        {
            ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    /// <summary>
    /// Maps the config name to the platform achievement id before reporting, so the name must exist
    /// in achieveConfigModel.
    /// </summary>
    public void SetAchievementProgress(string pAchieveName, int pProgress)
    {
        string pID = achieveConfigModel.GetAchievementId(pAchieveName);
        socialService.ReportProgress(pID, pProgress);
    }

    public void SetLeaderboardScore(string pLeaderboardName, int pScore)
    {
        string pID = leaderboardConfigModel.GetLeaderboardId(pLeaderboardName);
        socialService.SetPlayerScore(pID, pScore);
    }

    /// <summary>
    /// Duplicate ids return early, so the list grows by one per new dress. Milestones match the
    /// exact count, so each fires once, for example at the tenth distinct id:
    /// "achievement_fashionista_i" and +5 fans.
    /// </summary>
    public void SetDressupAchievements(string pDressId)
    {
        if (gameRecord.dressupAchievementsList.Contains(pDressId))
            return;
        gameRecord.dressupAchievementsList.Add(pDressId);
        // Writes the grown list back through gameRecord before the count is read.
        gameRecord.dressupAchievementsList = gameRecord.dressupAchievementsList;
        string pAchievement = string.Empty;
        switch (gameRecord.dressupAchievementsList.Count)
        {
            case 10:
                pAchievement = "achievement_fashionista_i";
                gameData.CharacterFans += 5;
                break;
            case 50:
                pAchievement = "achievement_fashionista_ii";
                gameData.CharacterFans += 50;
                break;
            case 150:
                pAchievement = "achievement_fashionista_iii";
                gameData.CharacterFans += 100;
                break;
        }
        // Counts without a milestone leave pAchievement empty, so nothing is reported.
        if (!string.IsNullOrEmpty(pAchievement))
        {
            socialService.ReportProgress(achieveConfigModel.GetAchievementId(pAchievement), 100);
            Debug.LogError("Achievement "+pAchievement);
        }
    }
    /// <summary>
    /// Same pattern as SetDressupAchievements, with milestones at 10, 30 and 80 distinct makeup
    /// ids.
    /// </summary>
    public void SetMakeupAchievements(string pMakeupId)
    {
        if (gameRecord.makeupAchievementsList.Contains(pMakeupId))
            return;
        gameRecord.makeupAchievementsList.Add(pMakeupId);
        gameRecord.makeupAchievementsList = gameRecord.makeupAchievementsList;
        string pAchievement = string.Empty;
        switch (gameRecord.makeupAchievementsList.Count)
        {
            case 10:
                pAchievement = "achievement_makeovermagician_i";
                gameData.CharacterFans += 5;
                break;
            case 30:
                pAchievement = "achievement_makeovermagician_ii";
                gameData.CharacterFans += 50;
                break;
            case 80:
                pAchievement = "achievement_makeovermagician_iii";
                gameData.CharacterFans += 100;
                break;
        }
        if (!string.IsNullOrEmpty(pAchievement))
        {
            socialService.ReportProgress(achieveConfigModel.GetAchievementId(pAchievement), 100);
            Debug.LogError("Achievement " + pAchievement);
        }
    }

    /// <summary>
    /// Same pattern, with milestones at 2, 10 and 20 distinct nail ids, giving 5, 10 and 20 fans.
    /// </summary>
    public void SetNailSalonAchievements(string pNailID)
    {
        if (gameRecord.nailAchievementsList.Contains(pNailID))
            return;
        gameRecord.nailAchievementsList.Add(pNailID);
        gameRecord.nailAchievementsList = gameRecord.nailAchievementsList;
        string pAchievement = string.Empty;
        switch (gameRecord.nailAchievementsList.Count)
        {
            case 2:
                pAchievement = "achievement_nailfreak_i";
                gameData.CharacterFans += 5;
                break;
            case 10:
                pAchievement = "achievement_nailfreak_ii";
                gameData.CharacterFans += 10;
                break;
            case 20:
                pAchievement = "achievement_nailfreak_iii";
                gameData.CharacterFans += 20;
                break;
        }
        if (!string.IsNullOrEmpty(pAchievement))
        {
            socialService.ReportProgress(achieveConfigModel.GetAchievementId(pAchievement), 100);
            Debug.LogError("Achievement " + pAchievement);
        }
    }

    /// <summary>
    /// Same pattern keyed by integer indices; milestones at 3, 8 and 16 distinct dance moves.
    /// </summary>
    public void SetDanceMovesAchievements(int pIndex)
    {
        if (gameRecord.danceMovesAchievementsList.Contains(pIndex))
            return;
        gameRecord.danceMovesAchievementsList.Add(pIndex);
        gameRecord.danceMovesAchievementsList = gameRecord.danceMovesAchievementsList;
        string pAchievement = string.Empty;
        switch (gameRecord.danceMovesAchievementsList.Count)
        {
            case 3:
                pAchievement = "achievement_choreographystar_i";
                gameData.CharacterFans += 5;
                break;
            case 8:
                pAchievement = "achievement_choreographystar_ii";
                gameData.CharacterFans += 50;
                break;
            case 16:
                pAchievement = "achievement_choreographystar_iii";
                gameData.CharacterFans += 100;
                break;
        }
        if (!string.IsNullOrEmpty(pAchievement))
        {
            socialService.ReportProgress(achieveConfigModel.GetAchievementId(pAchievement), 100);
            Debug.LogError("Achievement " + pAchievement);
        }
    }

    /// <summary>
    /// Unlike the list-based methods, this adds pNum to a stored counter. For example, a stored 7
    /// plus 1 gives 8, which reports "achievement_hair_master_ii" and adds 50 fans. Negative pNum
    /// lowers the counter, and Clamp keeps it at 0 or above.
    /// </summary>
    public void SetHairSalonAchievements(int pNum)
    {
        string pKeyHairSalonAchievements = "HairSalonAchievements";
        // Creating the key with 0 first makes the GetInt below start from zero on the first call.
        if (!gameRecord.HasKey(pKeyHairSalonAchievements))
        {
            gameRecord.SetData(pKeyHairSalonAchievements, 0);

        }

        int pCurHairSalonAchievements = Mathf.Clamp(gameRecord.GetInt(pKeyHairSalonAchievements) + pNum, 0, int.MaxValue);
        gameRecord.SetData(pKeyHairSalonAchievements, pCurHairSalonAchievements);
        string pAchievement = string.Empty;
        switch (pCurHairSalonAchievements)
        {
            case 2:
                pAchievement = "achievement_hair_master_i";
                gameData.CharacterFans += 5;
                break;
            case 8:
                pAchievement = "achievement_hair_master_ii";
                gameData.CharacterFans += 50;
                break;
            case 16:
                pAchievement = "achievement_hair_master_iii";
                gameData.CharacterFans += 100;
                break;
        }
        if (!string.IsNullOrEmpty(pAchievement))
        {
            socialService.ReportProgress(achieveConfigModel.GetAchievementId(pAchievement), 100);
            Debug.LogError("Achievement " + pAchievement);
        }
    }

    /// <summary>
    /// Lower league values unlock more tiers, and each stored key makes its tier one-time. For
    /// example, 50 passes the 80 and 60 checks; on first use it awards tiers i and ii, adds 105
    /// fans and returns true, while a second call with 50 returns false. Negative values return
    /// false at once.
    /// </summary>
    public bool SetLeagueAchievements(int pLeague)
    {
        if (pLeague < 0)
            return false;
        bool pIsSet = false;
        if (pLeague <= 80)
        {
            if (!gameRecord.HasKey("LeagueAchievements_3"))
            {
                gameRecord.SetData("LeagueAchievements_3", 0);
                socialService.ReportProgress(achieveConfigModel.GetAchievementId("achievement_royal_couple_i"), 100);
                Debug.LogError("Achievement achievement_royal_couple_i");
                gameData.CharacterFans += 5;
                pIsSet = true;
            }
        }
        if (pLeague <= 60)
        {
            if (!gameRecord.HasKey("LeagueAchievements_2"))
            {
                gameRecord.SetData("LeagueAchievements_2", 0);
                socialService.ReportProgress(achieveConfigModel.GetAchievementId("achievement_royal_couple_ii"), 100);
                Debug.LogError("Achievement achievement_royal_couple_ii");
                gameData.CharacterFans += 100;
                pIsSet = true;
            }
        }
        if (pLeague <= 20)
        {
            if (!gameRecord.HasKey("LeagueAchievements_1"))
            {
                gameRecord.SetData("LeagueAchievements_1", 0);
                socialService.ReportProgress(achieveConfigModel.GetAchievementId("achievement_royal_couple_iii"), 100);
                Debug.LogError("Achievement achievement_royal_couple_iii");
                gameData.CharacterFans += 1000;
                pIsSet = true;
            }
        }
        return pIsSet;
    }

    [Inject] public StoreManager m_StoreManager { get; set; }

    [Inject] public NetworkCheck m_Network { get; set; }

    [Inject] public IBillingService m_BillingService { get; set; }

    /// <summary>
    /// The purchase starts only with a connection and initialised billing; otherwise the
    /// no-internet popup is shown and OnPurchaseFinished is never called.
    /// </summary>
    public void BuyFullVersion(Action<BuyItemResult> OnPurchaseFinished)
    {
        string key = StoreData.Instance.GetProductKey(GameProductID.FullVersion_b);

        if (m_Network.HasInternetConnection() && m_BillingService.IsInitialised)
        {
            // Done attaches OnPurchaseFinished to the purchase result rather than calling it at
            // once.
            m_StoreManager.BuyItem(key).Done(OnPurchaseFinished);
        }
        else
        {
            Instance.ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }
}
