/*
 * Runs a persistent scene-transition object. Create loads it from the "UI Scene Transition"
 * resource and records the scene being left and the scene to enter. Start runs LoadScene, which
 * disables touch, notifies the scene manager, clears static scene references and loads the "Empty"
 * level to unload assets. It may show an interstitial, then sets the current scene ID and loads
 * the target. It waits while GameKeepTransitionSignal holds true, then re-enables touch,
 * dispatches the finished signal and destroys itself. ShowBg and HideBg slide the side panels and
 * the logo in and out.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Localization;
using TabTale.Zenmenia;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;

public class SceneSwitchControl : GameView
{
    const string targetSceneTransitionResName = "UI Scene Transition";
    [Inject]
    public GameKeepTransitionSignal m_KeepSignal { get; set; }
    [Inject]
    public GameLoadLevelFinishedSignal m_FishedSignal { get; set; }
    [Inject]
    public GameMainController m_MainControl { get; set; }

    [SerializeField] Transform m_LeftTrans;
    [SerializeField] Transform m_RightTrans;
    [SerializeField] Transform m_Logo;

    [SerializeField] GameObject m_Loading;


    bool mIsInterstitlaAdClosed = false;
    bool m_SoundEnable;
    GameSceneID m_FromSceneID;
    GameSceneID m_EnterSceneID;
    bool m_OnKeepTransition = false;
    public static  SceneSwitchControl Create (GameSceneID ID)
    {
        SceneSwitchControl Trans = CCLoad.Load<SceneSwitchControl>(targetSceneTransitionResName);
        Trans.SetEnterSceneID (ID);
 
        return Trans;
    }
    public void SetEnterSceneID (GameSceneID ID)
    {
        // The scene being left is captured at creation, so the cover-page check in LoadScene sees
        // the old scene.
        m_FromSceneID = TabTale.Zenmenia.GameData.Instance.CurSceneID;
        m_EnterSceneID = ID;
    }

    protected override void Awake()
    {
        base.Awake();

        // Starts with the panels off screen at ±700 and the logo at y 800.
        m_LeftTrans.SetLocal_X (-700f);
        m_RightTrans.SetLocal_X (700f);
        m_Logo.SetLocal_Y (800f);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(LoadScene());

    }

    IEnumerator ShowBg()
    {
        yield return new WaitForEndOfFrame();
        m_LeftTrans.SetLocal_X (0f);
        m_RightTrans.SetLocal_X (0f);
        // Centers the panels briefly so InitUIs measures with them closed, then moves them back
        // off screen.
        this.GetComponent<SceneSwitchUISetting>().InitUIs();
        m_LeftTrans.SetLocal_X (-700f);
        m_RightTrans.SetLocal_X (700f);

        LeanTween.moveLocalX(m_LeftTrans.gameObject,0f,0.5f).setEase(LeanTweenType.easeInQuad);
        LeanTween.moveLocalX(m_RightTrans.gameObject,0f,0.5f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{m_Loading.gameObject.SetActive(true);});

        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalY(m_Logo.gameObject,108f,0.8f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.8f);

    }

    IEnumerator HideBg()
    {
        m_Loading.gameObject.SetActive(false);

        LeanTween.moveLocalY(m_Logo.gameObject,800f,0.5f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.3f);

        LeanTween.moveLocalX(m_LeftTrans.gameObject,-700f,0.5f).setEase(LeanTweenType.easeInQuad);
        LeanTween.moveLocalX(m_RightTrans.gameObject,700f,0.5f).setEase(LeanTweenType.easeInQuad);

        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator LoadScene()
    {
        // The object must survive both the Empty level load and the target level load.
        DontDestroyOnLoad (gameObject);
        m_KeepSignal.AddListener (OnKeepTransition);

        GameMainController.SceneStaus = SceneStatus.Ready;
        GameMainController.Instance.SetTouchEnable(false);

        GameMainController.SceneManager.OnChangeScene();


        // These static references belong to the scene being unloaded.
        GameMainController.SceneManager = null;
        GameMainController.Canvas_UI = null;
        GameMainController.UICamera = null;

		// Loading an empty level first lets UnloadUnusedAssets free the old scene's assets before
		// the target loads.
		Application.LoadLevel("Empty");
		while( Application.isLoadingLevel )
        {
            yield return new WaitForEndOfFrame();
        }
        Resources.UnloadUnusedAssets();

        yield return new WaitForSeconds(0.5f);


        // No interstitial when leaving the cover page; Show yields until the ad ends or is found
        // ineligible.
        if(m_FromSceneID!=GameSceneID.CoverPage){
            yield return m_MainControl.Interstitial.Show ();
        }


        // Sets the current scene ID before the load, so the target scene can read its own ID.
        TabTale.Zenmenia.GameData.Instance.SetCurSceneID (m_EnterSceneID);
        Application.LoadLevel(GameSceneIDExtensions.GetSceneName (m_EnterSceneID));
        while( Application.isLoadingLevel )
        {
            yield return new WaitForEndOfFrame();
        }

        // A dispatch of true from elsewhere holds the transition here; a dispatch of false
        // releases it.
        while (m_OnKeepTransition) {
            yield return new WaitForEndOfFrame();
        }
		Resources.UnloadUnusedAssets();
		yield return new WaitForEndOfFrame();
        if (EventSystem.current != null) {
            // Sets the drag threshold to 0.5 cm in pixels; at 326 dpi that is 0.5 × 326 / 2.54 ≈
            // 64.17, so 64. A dpi of 0 gives 0.
            EventSystem.current.pixelDragThreshold =(int)( 0.5f * Screen.dpi / 2.54f );
        }
       
        GameMainController.SceneStaus = SceneStatus.Play;
        GameMainController.Instance.SetTouchEnable(true);

        m_FishedSignal.Dispatch ();
        Destroy (gameObject);
    }

    private void OnKeepTransition (bool value)
    {
        m_OnKeepTransition = value;


    }
}
