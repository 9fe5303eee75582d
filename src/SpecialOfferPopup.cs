/*
 * Popup view that, on Awake, points its serialized buy button at the full-version product that
 * matches the current GP type in the injected game data.
 */
using strange.extensions.injector.api;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopup : CCPopupView
{
    [SerializeField]
    private StoreItemButton buyButton;

    [Inject]
    public GameData gameData { get; set; }

    protected override void Awake()
    {
        base.Awake();
        InitBuyButton();
    }

    void InitBuyButton()
    {
        if (buyButton == null)
            return;

        // A missing button skips this setup, and a GP type without a case leaves the button's
        // serialized product ID as authored.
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
