/*
 * Store button bound to one product ID. On Start it resolves the product's store key, then shows
 * either an unlocked label or the localized price, and it refreshes whenever the price-update
 * signal fires. Clicking starts a purchase through the store manager when the device is online and
 * billing is initialised, and shows a no-internet popup otherwise. Every click also dispatches a
 * click signal carrying a per-product label. With animation enabled, the button loops a scale
 * pulse and replaces the base press behaviour with its own scaling.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.signal.impl;

using UnityEngine.UI;
using CCGame;
using TabTale.Plugins.SKPackBuilderClient;

using TabTale;
using TabTale.Zenmenia;
using strange.extensions.injector.api;


/// <summary>
/// Signal with no payload: each StoreItemButton subscribes UpdatePrice to it, so one dispatch
/// refreshes the label of every listening button.
/// </summary>
public class StoreUpdatePriceSignal : Signal { }

public class StoreItemButton : CCButton
{
    [Inject]
    public NetworkCheck m_Network { get; set; }

    [Inject]
    public StoreManager m_StoreManager { get; set; }

    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    [Inject]
    public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    [Inject]
    public IBillingService m_BillingService { get; set; }

    [SerializeField]
    protected Text price;

    [SerializeField]
    private GameProductID m_ProductID;

    [SerializeField]
    private bool m_AnimationEnable;

    /// <summary>
    /// Invoked only after a purchase result with code OK. The empty default lets it be called
    /// without a null check.
    /// </summary>
    public System.Action afterPurchased = () => {};

    /// <summary>
    /// Store key for m_ProductID, filled in Start and empty until then.
    /// </summary>
    protected string m_ItemID = string.Empty;

    /// <summary>
    /// Captured in Awake before any tween runs, so the pulse and the press scaling stay relative to
    /// the authored scale.
    /// </summary>
    private Vector3 DefaultScale;

    public GameProductID ProductID
    {
        get { return this.m_ProductID; }
        set { this.m_ProductID = (GameProductID)value; }
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        this.m_RequestUpdatePriceSignal.AddListener(UpdatePrice);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        this.m_RequestUpdatePriceSignal.RemoveListener(UpdatePrice);
    }

    protected override void Awake()
    {
        base.Awake();
        DefaultScale = transform.localScale;
    }

    protected override void Start()
    {
        base.Start();
        // Resolving the key in Start rather than Awake picks up a ProductID that was set during
        // Awake, as SpecialOfferPopup does.
        m_ItemID = StoreData.Instance.GetProductKey(m_ProductID);
        // Cleared first because UpdatePrice leaves the text untouched when no price string is
        // available yet.
        price.text = string.Empty;
        UpdatePrice();
    }

    protected override void OnEnable()
    {
        base.OnEnable ();
        if (m_AnimationEnable)
        {
            PlayPingpong();
        }
    }

    public void PlayPingpong()
    {
        // Cancelling prior tweens keeps pulses from stacking. The pulse starts at 92% scale and
        // ping-pong loops to DefaultScale over 0.7 s, so the button swings between 0.92 and 1.0
        // times its default size.
        LeanTween.cancel (this.gameObject);
        transform.localScale = DefaultScale * 0.92f;
        LeanTween.scale (gameObject, DefaultScale, 0.7f).setLoopPingPong ();
    }

    protected override void OnButtonPress(bool press)
    {
        if (m_AnimationEnable)
        {
            if (!m_Enable)
                return;
            
            if (!PressAnimation)
                return;
            
            // A held press shows full default scale. On release the 0.8 value is replaced at once,
            // because PlayPingpong restarts the pulse from 0.92.
            float scale = press ? (1.0f) : 0.8f;
            transform.localScale = DefaultScale * scale;
            
            onPress(this, press);
            // Stops the pulse while the button is held, so the fixed press scale stays visible.
            LeanTween.cancel (this.gameObject);
            if (!press)
            {
                PlayPingpong();
            }
        }
        else
        {
            base.OnButtonPress (press);
        }
    }

    #region Click To Purchase

    protected override void OnButtonClick ()
    {
        base.OnButtonClick ();
        // Already-owned products never start a purchase. The click label is still dispatched at
        // the end in every branch.
        if (IsPurchased ())
        {
            Debug.LogWarning ("Is Already Buy Item");
        }
        else if (m_Network.HasInternetConnection() && m_BillingService.IsInitialised)
        {
            // The purchase uses the store key resolved in Start, and only a result with code OK
            // reaches afterPurchased.
            m_StoreManager.BuyItem(m_ItemID).Done(OnPurchaseFinished);
        }
        else
        {
            GameMainController.Instance.ShowPopup("Store_NoInternet",IModalMaskType.NonMasked);
        }

        OnItemClick ();
    }

    private void OnPurchaseFinished(BuyItemResult pResult)
    {
        if (pResult.resultCode != OperationResultCode.OK)
            return;

        afterPurchased ();
    }

    bool NotPurchased(GameProductID ID)
    {
        if (m_StoreData.IsPurchased(ID))
        {
            return false;
        }
        return true;
    }

    protected bool IsPurchased()
    {
        return m_StoreData.IsPurchased(m_ProductID);
    }

    #endregion

    protected virtual void UpdatePrice()
    {
        // Owned products show the localized unlocked text. Otherwise spaces are stripped from the
        // store price, so "$ 1.99" becomes "$1.99", and an empty result keeps the current text.
        if (IsPurchased())
        {
            price.resizeTextForBestFit = false;
            price.text = GameLocalization.Get ("txt_store_product_unlocked");
        }
        else
        {
            string priceString = m_StoreData.GetPriceString(m_ItemID);
            priceString = priceString.Replace(" ", string.Empty);
            if (!string.IsNullOrEmpty(priceString))
            {
                price.resizeTextForBestFit = false;
                price.text = priceString;
            }
        }
    }

    private void OnItemClick()
    {
        string desc = string.Empty;
        // Maps product IDs to fixed click labels. Any other ID leaves desc empty, and no signal is
        // dispatched.
        switch (m_ProductID)
        {
            case GameProductID.AllItems:
                desc = "AllItems";
                break;
            case GameProductID.FullVersion:
                desc = "Full_VerSion";
                break;
            case GameProductID.NoAds:
                desc = "NoAds";
                break;
            case GameProductID.HairSalon:
                desc = "Hairsalon";
                break;
            case GameProductID.CoverShoot:
                desc = "CoverShoot";
                break;
            case GameProductID.WeddingCeremony:
                desc = "Cememory";
                break;
            case GameProductID.Spa:
                desc = "Spa";
                break;
            case GameProductID.UltimateDance:
                desc = "Dancepack";
                break;
            case GameProductID.DanceTime:
                desc = "Dancetime";
                break;
            case GameProductID.DanceMoves:
                desc = "Dancemoves";
                break;
        }

        if (string.IsNullOrEmpty(desc))
        {
            return;
        }
        
        m_ProducteClickSingle.Dispatch(desc);
    }
}
