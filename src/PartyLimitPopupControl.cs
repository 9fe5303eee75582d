/*
 * Popup that shows star progress toward a required count and offers a full-version purchase. The
 * buy button's product is chosen in Awake from the current GP type, before Start fills the
 * progress text and bar. Closing by button or back key returns to the Map scene, while a store
 * state update closes it without a scene change. Analytics events are sent only after the first
 * flow has finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class PartyLimitPopupControl : CCPopupView
{
    [SerializeField] private Text m_StarText;
    [SerializeField] private Image m_Starbar;
    [SerializeField] private StoreItemButton buyButton;

    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_UpdateStoreStateSingal.AddListener(PurchasedSucceed);
    }

    protected override void RemoveListeners()
    {
        m_UpdateStoreStateSingal.RemoveListener(PurchasedSucceed);
        base.RemoveListeners();
    }
	
	protected override void Awake()
	{
		base.Awake();
		InitBuyButton();
	}
	
    protected override void Start()
    {
        base.Start();

        var curStar = StarData.Instance.CurStar;
        var needStar = StarData.Instance.NeedStarCount;
        m_StarText.text = string.Format("{0} / {1}", curStar, needStar);
        // The fill is the ratio of current to needed stars; for example, 3 of 12 gives 0.25.
        m_Starbar.fillAmount = (float)curStar / needStar;
        if (CCBehavior.FirstFlowFinished)
        {
            CCFlurry.CountWithLuanchInfo("Special_offer_Impression", "Clicks", "full_version");
        }

    }

    protected override void OnButtonClick(CCButton button)
    {
        if (button.ButtonID == GameButtonID.Popup_Close)
        {
            ClosePopup();
            if(CCBehavior.FirstFlowFinished)
            {
                CCFlurry.Count("Special_offer_PopUp_X_Clicked");
            }
            GameMainController.EnterScene(GameSceneID.Map);

        }
        // A separate check rather than an else; the store button only logs an event here.
        if (button.ButtonID == GameButtonID.Store_Btn && CCBehavior.FirstFlowFinished)
        {
            CCFlurry.CountWithLuanchInfo("Special_offer_clicked", "Clicks", "full_version");
        }
    }

    protected override bool OnBackButtonPress()
    {
        // While touch is disabled, the back press is still reported as handled, but the popup
        // stays open.
        if (!m_MainCtrl.GetTouchEnable())
        {
            return true;
        }

        ClosePopup();

        GameMainController.EnterScene(GameSceneID.Map);

        return true;
    }

    /// <summary>
    /// Any store state update closes the popup.
    /// </summary>
    private void PurchasedSucceed()
    {
        ClosePopup();
    }

    [Inject]
    public GameData gameData { get; set; }

    private void InitBuyButton()
    {
        // If no button is wired, nothing is configured.
        if (buyButton == null)
        {
            return;
        }
        // A GP type other than A, B or Default leaves the product ID unchanged.
        switch (gameData.CurGpType)
        {
            case GPType.A:
                buyButton.ProductID = GameProductID.FullVersion_a;
                break;
            case GPType.B:
                buyButton.ProductID = GameProductID.FullVersion_b;
                break;
            case GPType.Default:
                buyButton.ProductID = GameProductID.FullVersion;
                break;
        }
    }
}
