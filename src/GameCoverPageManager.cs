/*
 * Runs the cover page scene. PlayStart loads the boy and girl with cover animators and one shared
 * dance-clip source, loops the camera animation and darkens the environment. It also schedules the
 * start button's pop-in for after scene switching ends. Once loading finishes, the age gate popup
 * opens unless it is already recorded. Game Center authentication runs when the recorded age is
 * above 12, checked both at start and when the age gate closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class GameCoverPageManager : CCSceneBase
{
    float tShadowOffsetY;

	[Inject]
	public ShowOrHideMoreAppsSignal moreAppsSignal { get;set; }

	[Inject]
	public GameKeepTransitionSignal m_KeepSignal {get;set;}

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

	[Inject]
	public PsdkSessionStartSignal psdkSessionStartSignal{get;set;}
	
    [SerializeField]
    Transform mPlayerParent;

	[SerializeField]
	GameObject mSceneTransition;

	[SerializeField]
	Animation m_StartBtnAnim;

	[SerializeField]
	Camera m_CharacterCamera;
	[SerializeField]
	CameraFlowerControl m_CameraCtrl;

    [SerializeField]
    GameObject environmentParent;

    public override void InitButton(CCButton pBtn)
    {
        base.InitButton(pBtn);
        // Outside test mode the store button is hidden; in test mode it stays visible and opens
        // the test popup in OnButtonClick.
        if (!GameData.TestMode)
        {
            if (pBtn.ButtonID == GameButtonID.Store_Btn)
            {
                pBtn.gameObject.SetActive(false);
            }
        }
    }
    protected override void PlayStart()
	{	
		// The transition overlay is shown only on first entry, when no previous scene is recorded;
		// KeepSignal hides it again under the same condition.
		if(m_MainController.gameData.lastSceneId == GameSceneID.None && mSceneTransition != null){
			mSceneTransition.SetActive(true);
		}
        
		CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.CoverPage);
		m_KeepSignal.Dispatch(true);

		base.PlayStart();

        m_CharacterManager.MainCharacter.SetActive(false);
		
        // The keep signal is sent with true both before and after base.PlayStart, and the
        // coroutine sends false 0.1 s later.
        m_KeepSignal.Dispatch(true);
        StartCoroutine(KeepSignal());

        m_StartBtnAnim.transform.localScale = Vector3.zero;

        LoadCharacter();

        PlayCameraAnim();

        SetColorGray();

        OpenGameCenter();
	}

	IEnumerator KeepSignal()
	{
		yield return new WaitForSeconds(0.1f);
		m_KeepSignal.Dispatch(false);

		if(m_MainController.gameData.lastSceneId ==GameSceneID.None && mSceneTransition != null){
			mSceneTransition.SetActive(false);
		}
        LeanTween.cancel(m_StartBtnAnim.gameObject);
        // Polls once per frame until the scene switch controller is cleared, so the pop-in starts
        // only after the scene switch ends.
        while(GameMainController.sceneSwitchControl != null)
        {
            yield return new WaitForEndOfFrame();
        }
        LeanTween.scale(m_StartBtnAnim.gameObject, Vector3.one, 0.8f).setEase(LeanTweenType.easeOutElastic);
        // The two waits add up to 0.8 s, the length of the elastic scale tween, before the
        // ping-pong loop starts.
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.3f);
        m_StartBtnAnim.GetComponent<SceneNextButton>().PlayPingpong();
    }

	protected override void PlayEnd ()
	{
		moreAppsSignal.Dispatch(false);
		base.PlayEnd ();
	}

    // 加载完成之后,以及 sceneinit 等都执行完之后执行此函数
    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();
        OpenAgePopup();
    }

    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);
        // Closing the age gate retries authentication, because OpenGameCenter's age check may pass
        // now.
        if(popupkey == "GameAgeGatePopup")
        { 
            OpenGameCenter();
        }
    }

    protected override bool OnBackButtonPress()
    {
        backButtonService.DefaultBackButtonAction();
        return true;
    }

    void LoadCharacter()
    {
        var boy = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, this.transform);
        boy.Animation.SetAnimatorController("boy_cover_animator");
        boy.InitShadow();

        var girl = m_CharacterManager.LoadCharacter(GameCharacterID.Girl, this.transform);
        girl.Animation.SetAnimatorController("girl_cover_animator");
        girl.InitShadow();

        // A single instance feeds both characters, so they share its repeat flag and clip queue.
        var anim = new CPAnimationData();
        girl.Animation.SetAnimationData(anim);
        boy.Animation.SetAnimationData(anim);
        girl.Animation.SwitchAnimation();
        boy.Animation.SwitchAnimation();

        girl.transform.localEulerAngles = new Vector3(0, 0, 0);
        girl.transform.localPosition = Vector3.zero;
        girl.Shadow.gameObject.SetActive(false);

        boy.transform.localEulerAngles = new Vector3(0, 0, 0);
        boy.transform.localPosition = Vector3.zero;
        boy.Shadow.gameObject.SetActive(false);
    }

	void PlayCameraAnim()
	{
		StartCoroutine(PlayCamera());
	}

	IEnumerator PlayCamera()
	{
		while(true)
		{
			// Unity waits on each yielded value before the loop continues, so the camera animation
			// restarts for as long as this coroutine runs.
			yield return  m_CameraCtrl.Play(string.Empty);
		}
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
        if (button.ButtonID == GameButtonID.Store_Btn)
        {
            m_MainController.ShowPopup("CoverpageTestPopup");
        }
		
		switch(button.ButtonID)
		{
		case GameButtonID.Scene_Back:
			// Setting the flag before dispatching means the session-start signal is sent only once
			// while the flag stays true.
			if(!GameData.Instance.ShouldShowSessionStart)
			{
				GameData.Instance.ShouldShowSessionStart = true;
				psdkSessionStartSignal.Dispatch();
			}
			break;
		}
	}

    void SetColorGray()
    {
        if(environmentParent == null)
        {
            return;
        }
        Renderer[] rds = environmentParent.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rds)
        {
            Material[] mar = r.materials;
            foreach(Material m in mar)
            {
                if (!m.HasProperty("_Color"))
                {
                    continue;
                }
                Color c = m.GetColor("_Color");
                // Darkens RGB to 70% and forces full opacity; for example, (1, 0.5, 0.2, 0.4)
                // becomes (0.7, 0.35, 0.14, 1).
                Color curr = c * 0.7f;
                curr.a = 1;
                m.SetColor("_Color", curr);
            }
            r.materials = mar;
        }
    }

    void OpenAgePopup()
    {
        if (m_Record.HasKey("AgeGatePopupShowed"))
        {
            return;
        }
        m_MainController.ShowPopup("GameAgeGatePopup");
    }
    void OpenGameCenter()
    {
        // Requires both the age gate record and an age above 12; an age of 12 skips
        // authentication, while 13 runs it.
        if (recordStateModel.HasKey("AgeGatePopupShowed") && recordStateModel.GetInt("GameAgeKey") > 12)
        {
            m_MainController.ProcessAuthenticateGameCenter();
        }
    }
}
