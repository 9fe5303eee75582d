/*
 * Runs the prom party scene as a step machine driven by partyStepSignal: Start, DesignStage,
 * DesignDance, PlayDance, Finished, ViewVideo, ShowFinalScore, ShowStore and GetPride.
 * PartyStepCommond stores each new step in the shared PartyData singleton, moves characters on or
 * off screen, places the camera and starts the coroutine for that step. Buttons, popup closes and
 * the back key dispatch further steps. During PlayDance the scene records characters, stage
 * models, move order, effect picks and a screenshot into curRecordVideoData. On Finished it saves
 * that data as a video, scores the show and shows the judge panels. PlayEnd later tears down the
 * boy, crowns and effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

public class PartySceneManager : CCSceneBase
{
	/// <summary>
	/// Taken from the character manager in LoadCharacter; its transform parent also holds
	/// boyCharacter, so moving that parent moves the couple together.
	/// </summary>
	private CCCharacterControl mainCharacter;													// Girl character
	private CCCharacterControl boyCharacter;													// Boy character
	/// <summary>
	/// Two entries per crew position, boy then girl, created in LoadCharacter; every animator
	/// change for the couple is repeated over this list.
	/// </summary>
	private List<CCCharacterControl> othercharacterControl;									// Crowd character


	/// <summary>
	/// JSON save data for each crowd character, added in the same order as othercharacterControl;
	/// RecordCharacterData copies it into each recording.
	/// </summary>
	private List<string> crewsSaveData;		// Save Character data
	private Camera mMainCamera;

	[SerializeField]
	private GameObject animPlayProcessUI;

	[SerializeField]
	private GameObject tipEffect;

	[SerializeField]
	private PartyScoreControl scoreControl;													// script controls Score

	[SerializeField]
	private PartyLyoutControl layoutControl;													// script controls layout

	[SerializeField]
	private GameObject cameraAnimParent;														// Camera Animation parent

	[SerializeField]
	private GameObject JudjeParent;															// Judge Parent

        /// <summary>
        /// Reassigned from layoutControl.m_Scene_music on every pause or play call, so it follows
        /// the music the player picked on the stage.
        /// </summary>
        private GameObject curMusicParent;	// the parent of current audio
	[SerializeField]
	private GameObject environmentParent;														// Stage Parent

	[SerializeField]
	private PartyBouquesePanel bouquesePanel;													

	private PartyEffectControl effectControl;													// Effect control

	private string Girl_Crown = "getpride/girl_crown";
	private string Boy_Crown = "getpride/boy_crown";
	private string prizeEffect = "CongratulationParticleParent";

	private const string VideoDataIndex = "Video_Index";

	private bool isCameraAnimPlaying;															// Is Camera Animation Playing

	[SerializeField]
	private GameObject m_BackButton;															// Back Button

	/// <summary>
	/// Set when the Finished step runs; PlayEnd clears category scores only then, so leaving before
	/// a show ends keeps them.
	/// </summary>
	private bool haveFinishScene;

	[Inject]
	public PartyStepControlSignal partyStepSignal{ get; set;}							// Signal controls party step

	[Inject]
	public GameShowRateUsSignal showRateUsSignal {get;set;}

	[Inject]
	public GameCloseRateUsSignal closeRateUsSignal {get;set;}

	[Inject]
	public UpdateRvButtonSignal refreshSignal {get;set;}

	private PartyData gameData
	{
		get { return PartyData.Instance; }
	}

	/// <summary>
	/// True once the "firstguide_map_party" guide is no longer enabled, which PartyStepCommond sets
	/// at the Finished step of the first show.
	/// </summary>
	private bool GuideOver
	{
		get
		{
			return !m_Record.GetGuideEnable("firstguide_map_party");
		}
	}

	protected override void SceneTimeStart(){
		
	}

	protected override void SceneTimeEnd(){
		// The lock state is read again when the scene ends, so the timing key matches the store
		// state at exit rather than at entry.
		m_SceneLocked = m_StoreData.IsCurSceneLock;
		CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
	}

	protected override void OnRegister()
	{
		// Resetting to None lets the first dispatched Start pass the same-step check in
		// PartyStepCommond.
		gameData.curDanceStep = DanceStep.None;
		othercharacterControl = new List<CCCharacterControl>();
		crewsSaveData = new List<string>();
		gameData.recordVideoTempTexture = null;
		// Scaling both judge panels to zero hides them until ShowVideoDialog or
		// ShowFinalScoreDialog scales them up.
		SetJudgeEnAble(false,0);
		SetJudgeEnAble(false,1);
		IsPauseGame = false;

		effectControl = GetComponent<PartyEffectControl>();
		if(effectControl != null)
		{
			effectControl.OnSelectEffect = OnSelectEffect;
		}

		// Both flags add a bonus in CalcuateScore from the sixth show on, so each scene visit
		// starts without those bonuses.
		gameData.UseRvInDance = false;
		gameData.UseIapInDance = false;

		base.OnRegister();
	}

	protected override void AddListeners()
	{

		// Each listener added here has a matching RemoveListener in RemoveListeners, so the
		// PartyData signals hold no handler after the scene unregisters.
		partyStepSignal.AddListener(PartyStepCommond);
		gameData.curDanceShowAnimSignal.AddListener(ProcessDanceSkillItemSelectEvent);

		closeRateUsSignal.AddListener(OnRateUsClose);

		base.AddListeners();


	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		partyStepSignal.RemoveListener(PartyStepCommond);
		gameData.curDanceShowAnimSignal.RemoveListener(ProcessDanceSkillItemSelectEvent);

		closeRateUsSignal.RemoveListener(OnRateUsClose);
	}

	public override void OnLoadingFinished()
	{
		base.OnLoadingFinished();
		CCSound.PauseBgMusic();
	}

	protected override void PlayEnd ()
	{

		// Undoes showGetCrown: the head dress hidden under the crown is shown again, and the
		// bouquet and particle effect it loaded are destroyed.
		if (headDress != null) {
			headDress.SetActive (true);
		}

		if (Bouquet!= null) {
			Destroy (Bouquet.gameObject);
		}

		if (CrownEffect != null) {
			Destroy (CrownEffect);
		}

		IsPauseGame = false;
		mainCharacter.Dress.RemoveDress (Girl_Crown);
		boyCharacter.Dress.RemoveDress (Boy_Crown);
		// Only the boy loaded by LoadCharacter is destroyed; the girl belongs to the character
		// manager and is just moved back to x 0, undoing the -1000 offset from
		// HideOrShowCharacters.
		if (boyCharacter != null) {
			Destroy (boyCharacter.gameObject);
			boyCharacter = null;
		}
		mainCharacter.transform.parent.SetLocal_X (0);

		if (haveFinishScene) {
			gameData.ClearCategoryScore ();
		}
		CCSound.ResumBgMusic ();
		base.PlayEnd ();
	}
	

	protected override void PlayInit()
	{
		base.PlayInit();
		// Characters load before the camera is cached and before the category callback is wired,
		// so later step handlers find both couple and crowd.
		LoadCharacter();
		mMainCamera = Camera.main;
		layoutControl.OnSelectCategory = OnSelectCategory;

	}

	protected override void OnPopupClosed (string popupkey)
	{
		// Chains the end flow: closing the save popup opens the judge dialog, closing the store
		// moves to the prize, and closing the rating popup returns to the map.
		if (popupkey.Equals ("SaveVideoPopup")) {
			partyStepSignal.Dispatch (DanceStep.ViewVideo);
		} else if (popupkey.Equals ("PausePopup")) {
			IsPauseGame = false;
			PauseAnimBgMusic(false);
		} else if (popupkey.Equals ("RateUs")) {
			GameMainController.EnterScene (GameSceneID.Map);
		}else if(popupkey.Equals("store_fullversion"))
		{
			partyStepSignal.Dispatch(DanceStep.GetPride);
		}
					
	}


	private void OnRateUsClose(){
		GameMainController.EnterScene (GameSceneID.Map);
	}

	/// <summary>
	/// Records each effect picked during the dance as "tick,category,index". For example, at
	/// curTimeIndex 42, a category whose enum value is 2 and index 5 give "42,2,5". Picks made in
	/// other steps are ignored.
	/// </summary>
	private void OnSelectEffect(PartyCategory category, int index)
	{
		if(gameData.curDanceStep != DanceStep.PlayDance) return;
		string spell = gameData.curTimeIndex.ToString () + "," + ((int)category).ToString () + "," + index.ToString ();
		gameData.curRecordVideoData.danceEffectData.Add (spell);
	}


	/// <summary>
	/// Only in DesignStage: tweens the camera over 0.6 s to a preset view of the chosen stage area.
	/// Music has no preset, so the camera stays where it is.
	/// </summary>
	private void OnSelectCategory(PartyCategoryButton button)
	{
		if(gameData.curDanceStep != DanceStep.DesignStage) return;
		var pos = Vector3.zero;
		var rotate = Vector3.zero;
		bool canTween = false;
		switch(button.category)
		{
		case PartyCategory.Bg://环境区
			pos = new Vector3(-1.63f, 1.41f, 7.21f);
			rotate = new Vector3(0f, 180f, 0f);
			canTween = true;
			break;
			
		case PartyCategory.Floor://舞池
			pos = new Vector3(-0.55f, 1.785f, 6.456f);
			rotate = new Vector3(12.6f, 180f, 0f);
			canTween = true;
			break;
			
		case PartyCategory.Audio://音响
			pos = new Vector3(-0.55f, 2.12f, 5.3f);
			rotate = new Vector3(4.5f, 180f, 0f);
			canTween = true;
			break;
			
		case PartyCategory.Light://灯光
			pos = new Vector3(-0.55f, 2.01f, 5.89f);
			rotate = new Vector3(8.43f, 180f, 0f);
			canTween = true;
			break;
			
		case PartyCategory.Music://音乐
			canTween = false;
			break;
		}
		
		if(canTween)
		{
			// Cancelling first stops a running tween from fighting the new move when the player
			// taps categories quickly.
			LeanTween.cancel(mMainCamera.gameObject);
			LeanTween.moveLocal(mMainCamera.gameObject, pos, 0.6f).setEase(LeanTweenType.easeInOutQuad);
			LeanTween.rotateLocal(mMainCamera.gameObject, rotate, 0.6f).setEase(LeanTweenType.easeInOutQuad);
		}
	}
	

	protected override void PlayStart()
	{
		base.PlayStart();
		// Sends the first step; the Start handler then moves on to DesignStage one frame later.
		partyStepSignal.Dispatch(DanceStep.Start);
	}

	private void LoadCharacter()
	{
		mainCharacter = m_CharacterManager.MainCharacter;
		mainCharacter.Animation.SetAnimatorController ("party_main_girl_animator");
		// The boy is parented to the girl's parent, so HideOrShowCharacters and PlayEnd move both
		// of them through that one transform.
		boyCharacter = m_CharacterManager.LoadCharacter (GameCharacterID.Boy, mainCharacter.transform.parent);
		boyCharacter.Animation.SetAnimatorController ("party_main_boy_animator");
		boyCharacter.Animation.SetAutoSwithEnable (false);
		boyCharacter.InitShadow ();

		// All crowd holders hang under one root inside the stage, so HideOrShowCharacters can hide
		// the whole crowd by shifting this root.
		otherCrewsRoot = new GameObject ("Root_").transform;
		otherCrewsRoot.SetParent (environmentParent.transform);
		foreach (var pos in gameData.crewsPosData) {					// Init others boy and girl
			var item = (new GameObject ("crews_")).transform;
			item.parent = otherCrewsRoot;
			item.localPosition = pos;
			var boyData = CCCharacterSaveData.CreateRandomSaveData (GameCharacterID.Boy, 0, 0);
			var boyCharacter_tmp = CCCharacterControl.CreateCharacter (boyData, item);
			boyCharacter_tmp.Animation.SetAnimatorController ("party_boy_animator");
			boyCharacter_tmp.Animation.SetAutoSwithEnable (false);
			boyCharacter_tmp.InitShadow ();
			othercharacterControl.Add (boyCharacter_tmp);
			crewsSaveData.Add (boyData.GetJsonData ().ToJson ());
			// Crowd girls are random except for their hair front and back indices, which are
			// copied from the main girl.
			var girlData	= CCCharacterSaveData.CreateRandomSaveData (GameCharacterID.Girl, mainCharacter.GetHairFrontIndex (), mainCharacter.GetHairBackIndex ());
			var girlCharacter_tmp = CCCharacterControl.CreateCharacter (girlData, item);
			girlCharacter_tmp.Dress.SetMakeup (girlData.m_MakeupData);
			girlCharacter_tmp.Animation.SetAnimatorController ("party_girl_animator");
			girlCharacter_tmp.Animation.SetAutoSwithEnable (false);
			girlCharacter_tmp.InitShadow ();
			FaceMorphControl.ChangeColor(1, girlCharacter_tmp.Dress.body);
			othercharacterControl.Add (girlCharacter_tmp);
			crewsSaveData.Add (girlData.GetJsonData ().ToJson ());
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Ignored in the macOS editor and outside PlayDance. When pPause is false, meaning the app has
	/// come back, the dance is paused through PauseGame so it does not run on unseen.
	/// </summary>
	private void OnApplicationPause(bool pPause)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
			return;
		}
		if (gameData.curDanceStep != DanceStep.PlayDance) {
			return;
		}
		if (!pPause) {
			PauseGame ();
		}
	}

	private void PartyStepCommond(DanceStep step)
	{
		// Dispatching the current step again does nothing, so repeated buttons or signals do not
		// restart coroutines or reset recordings.
		if(gameData.curDanceStep == step) return;
		bool mWave = true;
		// Only the automatic Start to DesignStage move skips the RV reset below; coming back to
		// DesignStage from a later step clears RV releases again.
		if (gameData.curDanceStep == DanceStep.Start && step == DanceStep.DesignStage) {
			mWave = false;
		}
		gameData.curDanceStep = step;
		HideOrShowCharacters (step);
		// While the first-time guide is still active, its overlay is hidden at every step change.
		if(!GuideOver)
		{
			GameMainController.Guide.Hide();
		}
		switch(step)
		{
		case DanceStep.Start:
			mMainCamera.transform.localPosition = new Vector3(-0.55f, 1.245f, 6.9f);
			mMainCamera.transform.localEulerAngles = new Vector3(0f, -180f, 0f);
			// Waits one frame before moving on to DesignStage, so the Start camera and character
			// layout are applied first.
			StartCoroutine(StartCheckStarNnum());
			break;
		case DanceStep.DesignStage:
			
			if(!m_GameData.IsDefaultVersion && mWave){
				m_GameData.ClearRvRelease();
				refreshSignal.Dispatch();
			}
			//No Dance
			mMainCamera.transform.localPosition = new Vector3(-1.63f, 1.41f, 7.21f);
			mMainCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			mainCharacter.Animation.animator.Play("Idle", 0, 0f);
			boyCharacter.Animation.animator.Play("Idle", 0, 0f);
			foreach (var crew in othercharacterControl) {
				crew.Animation.animator.Play ("Idle", 0, 0f);
			}
			if(m_Record.GetGuideEnable("firstguide_map_party")) {
				CCFlurry.Count("FirstTimeFlow_11_Prom_Venue_Design_Enter");
			}
			break;

		case DanceStep.DesignDance:
			if(!m_GameData.IsDefaultVersion ){
				m_GameData.ClearRvRelease();
				refreshSignal.Dispatch();
			}
			// Dance for selecte
			mMainCamera.transform.localPosition = new Vector3(-0.097f, 1.729f, 6.033f);
			mMainCamera.transform.localEulerAngles = new Vector3(11.3f, 180f, 0f);
			// Clears all eight dance slots and resets their eight progress bars before the player
			// picks moves again.
			for(int i = 0; i < 8; i++)
			{
				gameData.setDanceItemListItemDataSignal.Dispatch(i, null);
			}

			gameData.checkDesignDanceOverSignal.Dispatch();
			for (int i = 0; i < 8; i++)
			{
				SetAnimPlayProgressUI(i, 0f);
			}

			// Demo animation
			mainCharacter.Animation.animator.Play("Idle", 0, 0f);
			boyCharacter.Animation.animator.Play("Idle", 0, 0f);
			foreach (var crew in othercharacterControl) {
				crew.Animation.animator.Play ("Idle", 0, 0f);
			}
			if(m_Record.GetGuideEnable("firstguide_map_party")) {
				CCFlurry.Count("FirstTimeFlow_12_Prom_Dance_Design_Enter");
			}
			break;

		case DanceStep.PlayDance:
			// Playing for dance and save the animation orders
			mainCharacter.Animation.animator.Play("Idle", 0, 0f);
			boyCharacter.Animation.animator.Play("Idle", 0, 0f);
			foreach (var crew in othercharacterControl) {
				crew.Animation.animator.Play ("Idle", 0, 0f);
			}
			// A fresh recording object must exist before the Record calls fill it and before
			// StartRecordTime and OnSelectEffect write into it.
			gameData.curRecordVideoData = new RecordVideoData();
			RecordCharacterData();
			RecordSceneModelsData();
			RecordCharacterAnims();
			// Clears the StarData singleton before each dance.
			TabTale.Zenmenia.StarData.Instance.Clear();
			// The handle is kept in PlayDanceCoroutine, but this class never stops it.
			PlayDanceCoroutine = StartCoroutine(this.StartPlayDanceAnims());
			if(m_Record.GetGuideEnable("firstguide_map_party")) {
				CCFlurry.Count("FirstTimeFlow_13_Prom_Dance_Play_Enter");
			}
			break;

		case DanceStep.Finished://show end animation
			if(m_Record.GetGuideEnable("firstguide_map_party")) {
				m_Record.SetGuideFinished("firstguide_map_party");
			}
			// The finished count is raised before CalcuateScore, so the first completed show is
			// scored as case 1.
			gameData.AddFinishedCount();
			SaveVideoData();
			CalcuateScore();

			// The view-video popup opens after one second; closing its save popup then dispatches
			// ViewVideo through OnPopupClosed.
			StartCoroutine(DelayShowVideoPopup());
			haveFinishScene = true;
			break;

		case DanceStep.ViewVideo:
			StartCoroutine(ShowVideoDialog());
			break;
		case DanceStep.ShowFinalScore:
			StartCoroutine(ShowFinalScoreDialog());
			break;
		case DanceStep.ShowStore:
			m_MainController.ShowPopup("store_fullversion");
			// The special-offer impression is counted only on the first finished show.
			if(gameData.FinishedCount == 1)
			{
				CCFlurry.Count("FirstTimeFlow_16a_Prom_Special_offer_Impression");
			}
			break;
		case DanceStep.GetPride:
			bouquesePanel.ShowFlower();
			// The crown is put on only after the bouquet panel's center closes, through
			// showGetCrown.
			bouquesePanel.OnCloseCenter = showGetCrown;
			break;
		}
	}

	private void showGetCrown(){
		mainCharacter.Dress.AddDress (Girl_Crown);
		boyCharacter.Dress.AddDress (Boy_Crown);
		// The head dress is hidden while the crown is worn and shown again in PlayEnd.
		headDress = mainCharacter.Dress.GetDressObject (DressCategory.HeadDress);
		if (headDress != null) {
			headDress.SetActive (false);
		}
		mainCharacter.Animation.animator.SetBool ("wave", false);
		boyCharacter.Animation.animator.SetBool ("wave", false);
		mainCharacter.Animation.animator.Play ("bouquets", 0, 0f);
		boyCharacter.Animation.animator.Play ("bouquets", 0, 0f);
		Bouquet = CCLoad.Load<Animator> ("getpride/bouquets", mainCharacter.gameObject.transform);
		Bouquet.Play ("bouquets", 0, 0f);
		CCSound.Play ("8.07");
		CCSound.Play (Bouquet.gameObject, "entrance_character", false);
		Canvas cs = this.gameObject.GetComponentInChildren<Canvas> ();
		CrownEffect = CCLoad.LoadGameObject (prizeEffect, cs.transform, true);
		CrownEffect.GetComponent<ParticleSystem> ().Play ();
		// After four seconds the back button appears and the rating prompt is signalled; closing
		// that prompt leads to the map.
		StartCoroutine (delayShowRateUs ());
	}

	private IEnumerator delayShowRateUs(){
		yield return new WaitForSeconds(4);
		m_BackButton.SetActive (true);
		showRateUsSignal.Dispatch ();
	}

	private IEnumerator DelayShowVideoPopup()
	{
		yield return new WaitForSeconds(1.0f);
		m_MainController.ShowPopup("ShowViewVideoUIPrefab");
	}

	private GameObject headDress;
	private Animator Bouquet;
	private GameObject CrownEffect;
	private bool IsPauseGame;
	private bool HaveSaveVideo;
	private Transform otherCrewsRoot;

	/// <summary>
	/// Hides characters by moving them to local x -1000 instead of deactivating them. The crowd is
	/// off screen in Start, DesignStage and DesignDance. The couple is off screen only in Start and
	/// DesignStage, so DesignDance previews moves on the couple alone.
	/// </summary>
	private void HideOrShowCharacters(DanceStep step)
	{
		Debug.LogError ("-------" + step);
		float posX = 0;
		if(step == DanceStep.Start || step == DanceStep.DesignStage || step == DanceStep.DesignDance)
		{
			posX = -1000;
		}
		otherCrewsRoot.SetLocal_X (posX);

		if(step == DanceStep.DesignStage || step == DanceStep.Start)
		{
			mainCharacter.transform.parent.SetLocal_X(-1000);
		}
		else
		{
			mainCharacter.transform.parent.SetLocal_X(0);
		}
	}

	private IEnumerator StartCheckStarNnum()
	{
		yield return new WaitForEndOfFrame();
		partyStepSignal.Dispatch(DanceStep.DesignStage);
	}
	private Coroutine PlayDanceCoroutine;
	private bool haveShowScore;

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);

		switch (button.ButtonID) {
		case GameButtonID.Scene_Next://show end scene animation step 2
			// Both design moves run behind an interstitial, which locks touch and pauses the stage
			// music until it finishes.
			StartCoroutine(SwitchWithInterstitial(DanceStep.DesignDance));
			break;
		case GameButtonID.Party_BackToDesignStage:
				// Sets the mini store type before going back to stage design.
				MiniStoreManager.MiniType = CCMiniStoreType.DancePack;		// open mini store, the small Icon
				StartCoroutine (SwitchWithInterstitial (DanceStep.DesignStage));				
			break;
		case GameButtonID.Party_PlayDance:
			partyStepSignal.Dispatch(DanceStep.PlayDance);
			break;
		case GameButtonID.Party_PauseDance:
			PauseGame();
			break;
		case GameButtonID.Party_ShowVideo:
			StartCoroutine(HideVideoDialogAndShowVideo());
			break;
		case GameButtonID.Close_VideoPopup:
			break;
		}
	}

	/// <summary>
	/// Touch stays off and music paused while the interstitial coroutine runs; the step is
	/// dispatched only after both are restored.
	/// </summary>
	private IEnumerator SwitchWithInterstitial(DanceStep step)
	{
		m_MainController.SetTouchEnable(false);
		PauseAnimBgMusic(true);
		yield return m_MainController.Interstitial.Show();
		PauseAnimBgMusic(false);
		m_MainController.SetTouchEnable(true);
		partyStepSignal.Dispatch(step);
	}

	private void PauseGame()
	{
		// The guard keeps repeated pause requests from stacking popups. The flag clears when
		// PausePopup closes.
		if (IsPauseGame) {
			return;
		}
		IsPauseGame = true;
		m_MainController.ShowPopup ("PausePopup");
		PauseAnimBgMusic(true);
	}

    #region "播放跳舞相关"

    /// <summary>
    /// Previews a move during DesignDance by setting the Blend parameter and restarting "Blend
    /// Tree" on every character. Indices 0 to 22 are accepted. The crowd gets a mapped index from
    /// GetCrewAnimIndex, not the raw one.
    /// </summary>
    private void ProcessDanceSkillItemSelectEvent(int pAnimIndex)
	{
		if (gameData.curDanceStep != DanceStep.DesignDance) {
			return;
		}

		if (mainCharacter == null) {
			return;
		}
	
		if (pAnimIndex < 0 || pAnimIndex > 22) {
			return;
		}
		
		Debug.LogWarning (mainCharacter.Animation.animator.GetFloat ("Blend")+"+"+pAnimIndex);
		mainCharacter.Animation.animator.SetFloat ("Blend", (float)pAnimIndex);
		mainCharacter.Animation.animator.Play ("Blend Tree", 0, 0f);
		boyCharacter.Animation.animator.SetFloat ("Blend", (float)pAnimIndex);
		boyCharacter.Animation.animator.Play ("Blend Tree", 0, 0f);

		foreach (var crew in othercharacterControl) {
			crew.Animation.animator.SetFloat ("Blend", (float)gameData.GetCrewAnimIndex(pAnimIndex));
			crew.Animation.animator.Play ("Blend Tree", 0, 0f);
		}
	}

    /// Save your video
	private void SaveVideoData(){
		// Saves at most once per scene instance; HaveSaveVideo is never reset here.
		if (HaveSaveVideo) {
			return;
		}
		HaveSaveVideo = true;
		int curSaveIndex = 0;								// Current number of video, it acts like a static variable
		// The persistent counter is created at 0 on first use, then raised before storing. For
		// example, a stored 4 becomes showTimesIndex 5 and 5 is written back.
		if (!m_Record.HasKey (VideoDataIndex)) {
			m_Record.SetData (VideoDataIndex, curSaveIndex);
		}
		curSaveIndex = m_Record.GetInt (VideoDataIndex);
		curSaveIndex++;
		Debug.LogWarning ("Show Video Total Num " + curSaveIndex);
		gameData.curRecordVideoData.showTimesIndex  = 	curSaveIndex;
		m_Record.SetData (VideoDataIndex, curSaveIndex);
		// Random.Range with ints excludes its top value, so likes fall in 15 to 40 and the time
		// factor in 60 to 100.
		gameData.curRecordVideoData.likesNum = 					UnityEngine.Random.Range (15, 41);//Vote Count
		gameData.curRecordVideoData.timeBaseFactor = 		UnityEngine.Random.Range (60, 101);//Time 60 ~ 100 count
		gameData.curRecordVideoData.saveTime = 				System.DateTime.Now.ToString();//Save Video Date
		gameData.curRecordVideoData.fansNum = 				m_GameData.CharacterFans;//Fan Num
		gameData.curRecordVideoData.preViewTexturePath = 	"videoImage_" + CCTool.RecordCurTime ();// ScreenShot
		gameData.curRecordVideoData.isMy = 					true;
		// Writes the screenshot taken by StartRecordTime; recordVideoTempTexture was reset to null
		// in OnRegister and is set only when the capture tick is reached.
		CCLoad.SaveTextureToPersistentDataPath(gameData.recordVideoTempTexture, gameData.curRecordVideoData.preViewTexturePath);
		// The list and the last-video slot each receive a separate clone, so later changes to
		// curRecordVideoData do not reach the saved entries.
		var clone = gameData.curRecordVideoData.Clone ();
		VideoData.Instance.AllVideosData.myDanceVideoData.Add (clone);
		VideoData.Instance.AllVideosData.lastDanceVideoData = clone.Clone ();
		VideoData.Instance.SaveNewVideosData ();
	}

	private void CalcuateScore(){
		// The first five finished shows get fixed scores, fan gains and trophies. Later shows use
		// random scores with bonuses.
		int finishedCount = gameData.FinishedCount;
		gameData.TrophiesNum = 0;
		if (finishedCount < 6) {
			switch (finishedCount) {
			case 1:												// First Video
				gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, 80);
				gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, 20);
				gameData.SetCategoryScore (PartyScoreCategory.Dance, 75);
				// The first show sets fans to exactly 337 and reports the difference as the gain;
				// for example, 100 fans before gives a gain of 237.
				gameData.CurShowAddFunsNum = 337- m_GameData.CharacterFans;
				m_GameData.CharacterFans = 337;
				gameData.TrophiesNum = 2;
				break;
			case 2:
				gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, 90);
				gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, 20);
				gameData.SetCategoryScore (PartyScoreCategory.Dance, 90);
				m_GameData.CharacterFans += 712;
				gameData.CurShowAddFunsNum = 712;
				gameData.TrophiesNum = 3;
				break;
			case 3:
				gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, 70);
				gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, 55);
				gameData.SetCategoryScore (PartyScoreCategory.Dance, 80);
				m_GameData.CharacterFans += 970;
				gameData.CurShowAddFunsNum = 970;
				gameData.TrophiesNum = 2;
				break;
			case 4:
				gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, 55);
				gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, 50);
				gameData.SetCategoryScore (PartyScoreCategory.Dance, 40);
				m_GameData.CharacterFans += 125;
				gameData.CurShowAddFunsNum = 125;
				gameData.TrophiesNum = 1;
				break;
			case 5:
				gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, 85);
				gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, 65);
				gameData.SetCategoryScore (PartyScoreCategory.Dance, 95);
				m_GameData.CharacterFans += 1500;
				gameData.CurShowAddFunsNum = 1500;
				gameData.TrophiesNum = 3;
				break;
			}
			// Like final
			int totalEnough = gameData.GetCategoryScore (PartyScoreCategory.Like) + 20;
			totalEnough = Mathf.Clamp (totalEnough, 0, 100);
			gameData.SetCategoryScore (PartyScoreCategory.Like, totalEnough);
			return;
		}

		// Girl Clothes
		int clothesScore = gameData.GetCategoryScore(PartyScoreCategory.GirlStyle) + UnityEngine.Random.Range (40, 71);
		clothesScore = Mathf.Clamp (clothesScore, 0, 100);
		gameData.SetCategoryScore (PartyScoreCategory.GirlStyle, clothesScore);

		// Boy Clothes
		int boyScore = gameData.GetCategoryScore(PartyScoreCategory.BoyStyle) + UnityEngine.Random.Range (40, 71);
		boyScore = Mathf.Clamp (boyScore, 0, 100);
		gameData.SetCategoryScore (PartyScoreCategory.BoyStyle, boyScore);

		// Dance score
		int dance = UnityEngine.Random.Range (40, 71);
		dance += gameData.UseRvInDance ? 20 : 0;
		dance += gameData.UseIapInDance ? 35 : 0;
		dance = Mathf.Clamp (dance, 0, 100);
		gameData.SetCategoryScore (PartyScoreCategory.Dance, dance);

		// Like
		int like = gameData.GetCategoryScore(PartyScoreCategory.Like) + 20;
		like = Mathf.Clamp(like, 0, 100);
		gameData.SetCategoryScore(PartyScoreCategory.Like, like);

		// Fan gain is the total score as a share of CategoryMaxScore times BaseFunsGaim, cut to an
		// int, plus finishedCount times ShowFactor, so later shows earn more for the same scores.
		gameData.CurShowAddFunsNum = (int)((float)gameData.CategoryTotalScore () / (float)gameData.CategoryMaxScore * (float)gameData.BaseFunsGaim) + finishedCount * gameData.ShowFactor;
		m_GameData.CharacterFans += gameData.CurShowAddFunsNum;

		var totalScore = PartyData.Instance.CategoryTotalScore ();
		// Totals up to 150 give 1 trophy, up to 300 give 2 and up to 400 give 3. A total above 400
		// leaves the 0 set at the start.
		if (totalScore <= 150) {
			gameData.TrophiesNum = 1;
		} else if (totalScore <= 300) {
			gameData.TrophiesNum = 2;
		} else if (totalScore <= 400) {
			gameData.TrophiesNum = 3;
		}
	}

	private void SetAnimPlayProgressUI(int pIndex, float pVaule)
	{
		// pIndex picks a child Image of animPlayProcessUI and pVaule sets its fill; DesignDance
		// resets children 0 to 7.
		animPlayProcessUI.transform.GetChild(pIndex).GetComponent<Image>().fillAmount = pVaule;
	}

	// Record character's data
	private void RecordCharacterData()
	{
		var girlData = mainCharacter.GetSaveData ();
		gameData.curRecordVideoData.girlCharacterData = girlData.GetJsonData ().ToJson();
		var boyData = boyCharacter.GetSaveData ();
		gameData.curRecordVideoData.boyCharacterData = boyData.GetJsonData ().ToJson();
		// A copied list, so the recording keeps its own crowd data.
		gameData.curRecordVideoData.crewCharacterData = new List<string> (crewsSaveData);
	}

	// Record Features, wall, music and so on
	private void RecordSceneModelsData()
	{
		// PartyDict maps each stage category to the chosen item index; each pair becomes a scene
		// prefab name in the recording.
		var temp = GetComponentInChildren<PartyLyoutControl> ();
		if (temp != null) {
			var dic = temp.PartyDict; //[PartyCategory, int];
			foreach (var key in dic.Keys) {
				var res = key.GetItemScenePrefabsName (dic [key]);
				gameData.curRecordVideoData.sceneModels.Add (res);
			}
		}
	}

	// Dance Steps
	private void RecordCharacterAnims()
	{
		for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
			// Negative entries are empty dance slots and are skipped here, in playback and in the
			// timing and camera counts.
			if(gameData.designDanceDataArray[i] < 0)
				continue;
			m_MainController.SetDanceMovesAchievements(gameData.designDanceDataArray[i]);				// Record to Achievements
			gameData.curRecordVideoData.animOrderIndex.Add(gameData.designDanceDataArray[i]);
		}
	}
	// Start to dance
	private IEnumerator StartPlayDanceAnims()
	{
		// Waits one frame so the Idle restarts set by PartyStepCommond take effect before dancing
		// starts.
		yield return new WaitForEndOfFrame();
		PlayAnimBgMusic();
		tipEffect.SetActive(false);
		// Runs in parallel with this loop; it ticks every 0.1 s while the step stays PlayDance and
		// drives the effect timeline and the screenshot.
		StartCoroutine(StartRecordTime());
		int pCurIndex = 0;

		isCameraAnimPlaying = true;
		// Camera animation 1 follows its rig until isCameraAnimPlaying is set false after the last
		// move.
		StartCoroutine(StartPlayCameraAnim(1));
		var mainAnimator =  mainCharacter.Animation.animator;

		for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
		{
			if (gameData.designDanceDataArray [i] < 0) {
				continue;
			}

			mainAnimator.SetTrigger("PlayDance");
			mainAnimator.SetFloat("Blend", gameData.designDanceDataArray[i]);
			boyCharacter.Animation.animator.SetTrigger("PlayDance");
			boyCharacter.Animation.animator.SetFloat("Blend", gameData.designDanceDataArray[i]);
			foreach (var crew in othercharacterControl) {
				crew.Animation.animator.SetTrigger("PlayDance");
				crew.Animation.animator.SetFloat ("Blend", (float)gameData.GetCrewAnimIndex(gameData.designDanceDataArray[i]));
			}

			// Waits until the main girl's animator enters "Blend Tree", then fills that move's
			// progress bar with normalizedTime until the state is left. The main girl alone paces
			// all characters.
			while (!mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				yield return new WaitForEndOfFrame();
			}

			while (mainCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				SetAnimPlayProgressUI(pCurIndex, mainCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
				yield return new WaitForEndOfFrame();
			}
			
			// Counts only moves that were played, so progress bars fill in order even when empty
			// slots sit between moves.
			pCurIndex++;
		}

		yield return new WaitForEndOfFrame();

		PauseAnimBgMusic(true);

		// Stopping the flag ends the camera-1 follow loop; it is raised again for the bouquet
		// camera after the End triggers and a 0.2 s delay.
		isCameraAnimPlaying = false;
		mainAnimator.SetTrigger("End");
		boyCharacter.Animation.animator.SetTrigger("End");
		yield return new WaitForSeconds (0.2f);
		CCSound.Play ("8.07");
		isCameraAnimPlaying = true;
		StartCoroutine(StartPlayCameraAnim(2));

		yield return new WaitForSeconds (3f);
		CCSound.ResumBgMusic ();

		// Dispatching Finished also ends StartRecordTime's loop, since that loop runs only while
		// the step is PlayDance.
		partyStepSignal.Dispatch(DanceStep.Finished);
	}

	private IEnumerator StartRecordTime()
	{
		gameData.curTimeIndex = 0;
		int pMaxTime = 0;
		for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
		{
			if(gameData.designDanceDataArray[i] < 0)
				continue;
			pMaxTime++;		
		}
		// Capture time is counted in 0.1 s ticks, 55 per played move minus 100. With 8 moves that
		// is 340, and the screenshot tick is drawn from 85 to 339.
		pMaxTime = 55 * pMaxTime - 100;

		int pCaptureTime = UnityEngine.Random.Range(pMaxTime / 4, pMaxTime);
		Debug.LogWarning (pMaxTime + " random capture time " + pCaptureTime);
		
		while (gameData.curDanceStep == DanceStep.PlayDance)
		{
			yield return new WaitForSeconds(0.1f);
			// The index is checked before it is raised, so the tip effect toggles on ticks 0, 5,
			// 10 and so on, about every half second.
			if (gameData.curTimeIndex % 5 == 0) {
				tipEffect.SetActive (!tipEffect.activeSelf);
			}

			gameData.curTimeIndex += 1;
			// Equality is checked once per tick, so the screenshot is taken at most once, and only
			// if the dance lasts that long.
			if (pCaptureTime == gameData.curTimeIndex)
			{
				// Screen Shot
				gameData.recordVideoTempTexture =  CCLoad.GetScreenShotWithRect(new Rect(0, 0, Screen.height/2, Screen.height/2));
				Debug.LogError("Screen Shot Scapture " + gameData.curTimeIndex);
			}
		}
		tipEffect.SetActive(false);
		gameData.curRecordVideoData.DebugDatas();
	}


	/// <summary>
	/// Plays a camera state and makes the main camera follow the first child's "Camera001" node
	/// while facing "Camera001.Target", every frame while isCameraAnimPlaying stays true.
	/// </summary>
	private IEnumerator StartPlayCameraAnim(int pIndex)
	{
		if (cameraAnimParent == null)
		{
			Debug.LogError("cameraAnimParent is null !");
			yield break;
		}

		Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
		if (cameraAnimator == null)
		{
			Debug.LogError("cameraAnimator is null !");
			yield break;
		}

		int pAnimCount = 0;
		for (var i = 0; i < gameData.designDanceDataArray.Length; i++) {
			if(gameData.designDanceDataArray[i] < 0)
				continue;
			pAnimCount++;		
		}

		string pStateName = string.Empty;
		switch (pIndex)
		{
		case 0:
			pStateName = "FreeCamera";
			break;
		case 1:
			pStateName = "camera01";
			// The long camera path is chosen only when all eight moves are filled, which matches a
			// longer dance.
			if (pAnimCount == 8) {
				cameraAnimator.SetBool ("longCamera", true);
			} else {
				cameraAnimator.SetBool ("longCamera", false);
			}

			break;
		case 2:
			pStateName = "bouquets";
			break;
		}


		// Any pIndex other than 0, 1 or 2 leaves the name empty and plays nothing.
		if (string.IsNullOrEmpty(pStateName))
		{
			yield break;
		}

		cameraAnimator.Play(pStateName, 0, 0f);
		Transform pFollowTrans = cameraAnimParent.transform.GetChild(0).FindChild("Camera001");
		Transform pFocusTrans  = cameraAnimParent.transform.GetChild(0).FindChild("Camera001.Target");

		//跟随，直到动画结束 在这串WHILE代码中完成摄像机移动和摄像机朝向
		while (isCameraAnimPlaying)
		{
			mMainCamera.transform.position   = pFollowTrans.position;
			if (pIndex != 100)
			{
				mMainCamera.transform.LookAt(pFocusTrans);
			}
			else
			{
				Vector3 pCharacterPos = pFocusTrans.position;
				Vector3 pDir = pCharacterPos - mMainCamera.transform.position;
				Quaternion pRotation = Quaternion.LookRotation(pDir);
				mMainCamera.transform.rotation = pRotation;
			}
			yield return new WaitForEndOfFrame();		//note: 等待下帧
		}
	}

	private void SetJudgeEnAble(bool enable, int childOrder)
	{
		// Scale zero hides a judge panel without deactivating it, so the LeanTween scale-ups in
		// the dialogs can reveal it.
		var scale = enable ? Vector3.one : Vector3.zero;
		JudjeParent.transform.GetChild(childOrder).localScale = scale;
	}

	private IEnumerator ShowVideoDialog(){
		m_MainController.SetTouchEnable(false);

		// Slides the judge parent up to y 0, waits, then pops child 0 to full size; touch stays
		// off during the animation.
		LeanTween.moveLocalY(JudjeParent, 0, 0.2f);																	// Move the BackGround Pic from bottom to center
		yield return new WaitForSeconds(0.4f);
		LeanTween.scale(JudjeParent.transform.GetChild(0).gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);//Scale the Pic of you are watching Video
		CCSound.Play(GameAudioType.Story_Move);																			// Sound effect
		yield return new WaitForSeconds(0.2f);

		m_MainController.SetTouchEnable(true);
	}

	private IEnumerator HideVideoDialogAndShowVideo()
	{
		// Counted only for the first finished show.
		if(gameData.FinishedCount == 1)
		{
			CCFlurry.Count("FirstTimeFlow_15_Prom_Voting");
		}
		m_MainController.SetTouchEnable(false);
		// Reverses ShowVideoDialog: child 0 shrinks, then the parent moves to y -400. Then a
		// randomly generated video, not the one just saved, is signalled for playback.
		LeanTween.scale(JudjeParent.transform.GetChild(0).gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
		CCSound.Play(GameAudioType.Story_Scale);
		yield return new WaitForSeconds(0.3f);
		LeanTween.moveLocalY(JudjeParent, -400, 0.2f);				// Move to down, hide it
		yield return new WaitForSeconds(0.2f);
		m_MainController.SetTouchEnable(true);
		gameData.playRecordVideoByVideoDataSignal.Dispatch(RecordVideoData.CreateRandomVideoData());
		// Play video
	}

	private IEnumerator ShowFinalScoreDialog()
	{
		if(gameData.FinishedCount == 1)
		{
			CCFlurry.Count("FirstTimeFlow_17_Prom_Scores");
		}
		mainCharacter.Animation.animator.SetBool ("wave", true);
		boyCharacter.Animation.animator.SetBool ("wave", true);

		// Child 1 of the judge parent holds the countdown text, set to 3 before the panel rises.
		Text countDown = JudjeParent.transform.GetChild(1).FindChild("Text_Content").GetComponent<Text>();
		countDown.text = "3";
		m_MainController.SetTouchEnable(false);
		LeanTween.moveLocalY(JudjeParent, 0, 0.4f);																// Title Pic move from down up
		yield return new WaitForSeconds(0.6f);
		LeanTween.scale(JudjeParent.transform.GetChild(1).gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
		CCSound.Play(GameAudioType.Story_Move);
		yield return new WaitForSeconds(0.2f);

		// Counts from 3 to 0 with a sound at each step, about one second apart, while touch is
		// disabled.
		CCSound.Play("6.01");
		yield return new WaitForSeconds(1f);
		CCSound.Play("6.01");
		
		countDown.text = "2";
		yield return new WaitForSeconds(1f);
		CCSound.Play("6.01");
		countDown.text = "1";
		yield return new WaitForSeconds(1f);
		CCSound.Play("6.01");
		countDown.text = "0";
		yield return new WaitForSeconds(0.1f);


		LeanTween.scale(JudjeParent.transform.GetChild(1).gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
		CCSound.Play(GameAudioType.Story_Scale);																	// Sound effect
		yield return new WaitForSeconds(0.3f);
		LeanTween.moveLocalY(JudjeParent, -400, 0.4f);
		yield return new WaitForSeconds(0.4f);
		m_MainController.SetTouchEnable(true);

		// The score panel appears only after the countdown; haveShowScore then lets the back key
		// close it.
		scoreControl.gameObject.SetActive(true);
		RankPopControl.ShowEnable = true;
		haveShowScore = true;
	}
	#endregion

	#region "播放音乐相关"

	/// <summary>
	/// 暂停动画组音乐
	/// </summary>
	/// <param name="pPause"> true暂停 false播放</param>
	private void PauseAnimBgMusic(bool pPause)									//note: 暂停动画组音乐
	{
		// Does nothing when sound is disabled or no stage music is chosen. This uses the
		// AudioSource on the music object itself, while PlayAnimBgMusic searches its children.
		if (!CCSound.GetSoundEnable())
		{
			return;
		}
		curMusicParent = layoutControl.m_Scene_music; //return the music

		if (curMusicParent == null) {
			return;
		}
		var source = curMusicParent.GetComponent<AudioSource>();//如果找到就获取挂载在这个游戏物体自身身上的AudioSource播放器组件
		if (source == null) {
			return;
		}
		//如果找到音乐播放器组件就图暂停播放 : 继续播放
		if(pPause){
			source.Pause();															//note: 暂停动画组音乐
			// Sounds attached to game objects are paused and resumed along with the stage music.
			CCSound.PauseGameObjectSound();
		}else{
			source.Play();															//note: 开始动画组音乐
			CCSound.UnPauseGameObjectSound();
		}
	}

	private void PlayAnimBgMusic(){
		if (!CCSound.GetSoundEnable())
		{
			return;
		}

		curMusicParent = layoutControl.m_Scene_music;			//note: 获取动画组音乐
		if (curMusicParent == null) {
			return;
		}
		var source = curMusicParent.GetComponentInChildren<AudioSource>();
		if (source == null) {
			return;
		}

		// Starts the chosen stage music from its beginning at full volume for each dance.
		source.volume = 1;
		source.time = 0;
		source.Play();
	}
	#endregion

	protected override bool OnBackButtonPress()
	{
		// Returning true means the back key was handled here. During a dance it pauses; in
		// DesignDance it goes back to stage design behind an interstitial.
		switch (gameData.curDanceStep)
		{
		case DanceStep.DesignDance:
			StartCoroutine(SwitchWithInterstitial(DanceStep.DesignStage));
			return true;
		case DanceStep.PlayDance:
			PauseGame();
			return true;

		case DanceStep.Finished://Can't do anything
			return true;

		case DanceStep.ViewVideo:
			// While a recorded video is playing, or before the score panel has appeared, false is
			// returned so the key is left to other handling.
			if(gameData.isPlayingRecord)
			{
				return false;
			}
			StartCoroutine(HideVideoDialogAndShowVideo());
			return true;

		case DanceStep.ShowFinalScore:
			if(!haveShowScore)
			{
				return false;
			}
			scoreControl.ClosePopup();
			return true;

		case DanceStep.GetPride:
			return true;
		}
	
		return base.OnBackButtonPress();
	}
}
