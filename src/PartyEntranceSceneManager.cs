/*
 * Runs the party entrance scene. On load it shows the transport picker, or the entry limit popup
 * when the scene is locked and partyGod is off; if UltimateDance is bought, the picker reopens
 * when that popup closes. When the picker closes with a transport set, the camera blur turns off,
 * the entrance sequence starts on the PartyEntranceTransportControl on the same object and the
 * photo button appears. Scene time is tracked under a key built from the scene ID and the lock
 * state; it starts on entry and ends only on back navigation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class PartyEntranceSceneManager : CCSceneBase
{
    [SerializeField]
    private RapidBlurEffect m_CameraEaffect;

    [SerializeField]
    private GameObject m_ShootButton;

    [SerializeField]
    private RectTransform m_Camera_White;

    [SerializeField]
    private PartyVoteControl m_VoteControl;

    private PartyEntranceTransportControl m_EntranceControl;

    [SerializeField]
    private SceneNextButton m_NextButton;

    private bool m_InShot;

    protected override void SceneTimeStart()
    {
        CCFlurry.CountSceneEntry(m_SceneID);

        // Lock state is read here and again at each timer end, so each key uses the lock state
        // current at that moment.
        m_SceneLocked = m_StoreData.IsCurSceneLock;

        CCFlurry.TimeStart(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    /// <summary>
    /// Nothing ends here; the duration timer is closed in SetBackSceneFlurry and on Scene_Back.
    /// </summary>
    protected override void SceneTimeEnd() { }

    protected override void SetBackSceneFlurry()
    {
        base.SetBackSceneFlurry();

        m_SceneLocked = m_StoreData.IsCurSceneLock;
            
        CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
    }

    protected override void Start()
    {
        base.Start();

        m_EntranceControl = this.GetComponent<PartyEntranceTransportControl>();

        // The blur stays on behind the transport picker until a transport is chosen.
        m_CameraEaffect.enabled = true;

        m_ShootButton.SetActive(false);

        m_NextButton.Hide();
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();

        // With partyGod set, the lock check is skipped and the picker is always shown.
        if (PartyData.Instance.partyGod) {
            m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
        } else {
            if (m_SceneLocked) m_MainController.ShowPopup("PartyEnterLimitPopup");
            else m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
        }
    }

    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);

        if (popupkey == "PartyEnterLimitPopup" && StoreData.Instance.IsPurchased(GameProductID.UltimateDance))
        {
            m_MainController.ShowPopup("Transport_Select", IModalMaskType.NonMasked);
        }

        if (popupkey == "Transport_Select" && PartyEntranceData.Instance.transport != TransportType.None)
        {
            m_CameraEaffect.enabled = false;
            m_EntranceControl.Init();
            m_EntranceControl.Play();
            m_ShootButton.SetActive(true);
        }
        
    }

    protected override void PlayEnd()
    {
        base.PlayEnd();
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Scene_Next:
                {
                    CCFlurry.Count("Prom_Voting_Game_V_Button_Clicked", m_VoteControl.GetFlurryStatus());

                    // This is the same score write and scene change as the talk guide's finish in
                    // PartyEntranceTransportControl, so both ways out record the Like score.
                    PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, m_VoteControl.GetScore());
                    GameMainController.EnterScene(GameSceneID.Party);
                }
                break;
            case GameButtonID.Photo_Photoshot:
                {
                    // m_InShot blocks a second flash while one is running; it clears once the
                    // popup is requested, about 0.2 s after the click.
                    if (!m_InShot)
                    {
                        StartCoroutine(Shoot());
                    }
                }
                break;
        }

        if(button.ButtonID == GameButtonID.Scene_Back)
        {
            m_SceneLocked = m_StoreData.IsCurSceneLock; 

            CCFlurry.TimeEnd(CCFlurry.GetSceneDurationKey(m_SceneID, m_SceneLocked));
        }
    }
    private IEnumerator Shoot()
    {
        m_InShot = true;

        LeanTween.color(m_Camera_White, Color.white, 0.1f);
        yield return new WaitForSeconds(0.1f);
        Color _color = new Color(1, 1, 1, 0);
        LeanTween.color(m_Camera_White, _color, 0.1f);
        yield return new WaitForSeconds(0.1f);

        m_MainController.ShowPopup("entrance_shoot");


        m_InShot = false;
    }

    protected override bool OnBackButtonPress()
    {
        // While the first party guide is enabled, back presses return true and skip the base
        // handling.
        if (m_Record.GetGuideEnable("firstguide_map_party"))
        {
            return true;
        }

        return base.OnBackButtonPress();
    }
}
