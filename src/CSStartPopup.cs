/*
 * Opening popup in which the player chooses a cover. Awake hides the talk bubble, puts the bottom
 * panel at X -100 and lifts every item out of place. showAppear then drops the items one by one
 * 0.2 s apart, slides the panel to X 300 and pops the bubble, with touch off throughout. Picking
 * an item dispatches CSStartSelectedSingal with its id and then plays the closing animation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Carries the chosen cover id. GameCoverShootSceneManager subscribes SetPhotoCover to it.
/// </summary>
public class CSStartSelectedSingal : strange.extensions.signal.impl.Signal<CoverPhotoID> { }

public class CSStartPopup : CCPopupView
{
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    [SerializeField]GameObject m_Character;
    [SerializeField]GameObject m_Talk;
    [SerializeField]GameObject m_Bottom;
    CSStartItem[] m_ButtonArray;

    protected override void Awake()
    {
        base.Awake();

        // AnimationEnable is turned off here; the popup animates itself through showAppear and
        // MyDelayClose.
        AnimationEnable = false;
        m_Talk.transform.localScale = Vector3.zero;
        CCPosition.SetLocal_X(m_Bottom.transform, -100);
        m_ButtonArray = GetComponentsInChildren<CSStartItem>();
        foreach (CSStartItem item in m_ButtonArray)
        {
            item.InitPosition();
            item.onPhotoClick = OnPhotoClick;
        }
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(showAppear());
    }

    IEnumerator showAppear()
    {
        m_MainCtrl.SetTouchEnable(false);
        foreach(CSStartItem item in m_ButtonArray)
        {
            item.Show();
            yield return new WaitForSeconds(0.2f);
        }
        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(m_Bottom, 300f, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.one, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(0.2f);
        m_MainCtrl.SetTouchEnable(true);
    }

    void OnPhotoClick(CSStartItem item)
    {
        // Dispatch comes before the close animation, so listeners react as soon as the item is
        // clicked.
        m_SelectedSingal.Dispatch(item.PhotoID);
        StartCoroutine(MyDelayClose());
    }

    /// <summary>
    /// Shrinks the bubble over 0.2 s with touch still enabled, then disables touch while the panel
    /// slides back to X 0 for 0.3 s. It closes the popup after 0.5 s in total.
    /// </summary>
    IEnumerator MyDelayClose()
    {
        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.zero, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(0.2f);
        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(m_Bottom, 0, 0.3f, LeanTweenType.linear);
        m_MainCtrl.SetTouchEnable(false);

        yield return new WaitForSeconds(0.3f);
        ClosePopup();
        m_MainCtrl.SetTouchEnable(true);
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        if(button.ButtonID == GameButtonID.Scene_Back)
        {
            CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
            GameMainController.EnterScene(GameSceneID.Map);
        }
    }

    protected override bool OnBackButtonPress()
    {
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
        GameMainController.EnterScene(GameSceneID.Map);
        // Returns true directly instead of deferring to the base handler.
        return true;
    }
}
