/*
 * A daily gift popup that records on start that it has been shown, so DailySceneLockData stops
 * offering it until the next SaveTime. While guide step "first_guide_step_003" is enabled, the
 * Later button is hidden and the Go button is centred. canGoMain starts as the opposite of
 * CCBehavior.FirstFlowFinished. The Sure button forces it to true before closing, while Close
 * keeps the start value.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class DailyGiftPopupView : CCPopupView
{
    [SerializeField]
    private GameObject m_LaterBtn;
    [SerializeField]
    private GameObject m_GoBtn;
    [SerializeField]
    private GameObject m_FirstText;
    [SerializeField]
    private GameObject m_NormalText;

    public static bool canGoMain = false;

    [Inject]
    public GameRecordStateModel m_Record { get; set; }

    protected override void Start()
    {
        base.Start();
        
        DailySceneLockData.Instance.SetPopShowed();
        
        if (TabTale.Zenmenia.GameData.Instance.recordStateModel.GetGuideEnable("first_guide_step_003"))
        {
            m_LaterBtn.SetActive(false);
            m_GoBtn.transform.SetLocal_X(0f);
        }

        canGoMain = !CCBehavior.FirstFlowFinished;
        popupkey = "DailyGiftCard";
    }

    protected override void OnButtonClick(CCButton button)
    {
        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Sure:
                canGoMain = true;
                ClosePopup();
                break;
            case GameButtonID.Popup_Close:
                ClosePopup();
                break;
        }
    }
}
