/*
 * Popup-based store item that resolves its product through the item config model and the billing
 * service. Start maps the serialized product ID to a store key, loads the item config and
 * refreshes the labels, and UpdatePrice runs again on every price-update signal. A click starts a
 * purchase when online, or shows the network check's no-connection popup. OnPurchase, for its own
 * item, writes inventory quantities, may grant the full version, then broadcasts a price refresh
 * and calls afterPurchased. TestID writes a step-by-step lookup trace into the name label.
 */
using TabTale;



using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.signal.impl;

using UnityEngine.UI;
using CCGame;
using TabTale.Zenmenia.IAP;
using TabTale.Zenmenia;
using strange.extensions.injector.api;

public class StoreItemTest : CCPopupView
{
    [SerializeField]
    private Text price;
    [SerializeField]
    private Text Name;
 
    [Inject]
    public NetworkCheck m_Network { get; set; }
    [Inject]
    public StoreManager m_StoreManager { get; set; }
    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

	[Inject]
	public ItemConfigModel m_ItemConfigModel { get; set; }

	[Inject]
	public InventoryStateModel m_Inventory { get; set; }
	
    [Inject]
    public IBillingService m_BillingService { get; set; }

	[SerializeField]
	private GameProductID m_StoreItemID;

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

    /// <summary>
    /// Called last in OnPurchase, after the inventory updates and the price-refresh dispatch.
    /// </summary>
    public System.Action afterPurchased = () => { };

	/// <summary>
	/// Loaded in Start from the item config model and null until then. OnPurchase and UpdatePrice
	/// both check for null before using it.
	/// </summary>
	private ItemConfigData m_ItemConfig;
	/// <summary>
	/// Copy of the config id. IsPurchased treats a null or empty value as not owned.
	/// </summary>
	private string m_ID;

    public GameProductID ProductID
    {
        get { return this.m_StoreItemID; }
    }

	protected override void AddListeners()
	{
		base.AddListeners();
		this.m_RequestUpdatePriceSignal.AddListener(UpdatePrice);
	}

	protected override void OnUnRegister()
	{
		base.RemoveListeners();
		this.m_RequestUpdatePriceSignal.RemoveListener(UpdatePrice);
	}

	protected override void Start()
	{
		base.Start();
		// The config model must hold an item for this key, because its id is read right away.
		string key = StoreData.Instance.GetProductKey(m_StoreItemID);
		m_ItemConfig = m_ItemConfigModel.GetItem(key);
		m_ID = m_ItemConfig.id;
		UpdatePrice();
	}

	protected void OnButtonClick ()
    {
        if (IsPurchased())
        {
            Debug.LogWarning ("Is Already Buy Item");
        }
        else
        {
            Debug.Log("=============1");
           
            if (m_Network.HasInternetConnection())
            {
				// No billing-initialised check is made here, and the returned result is not used.
				// Inventory is written only in OnPurchase.
				m_StoreManager.BuyItem (m_ItemConfig.id);
            }
            else
            {
                m_Network.ShowNoConnectionPopup();
            }
        }

        OnItemClick ();
    }

    public void OnPurchase(ItemConfigData purchasedItem)
    {	
		// Returns before Start has loaded the config, and a purchase of any other item leaves this
		// instance untouched.
		if (m_ItemConfig == null)
		{
			return;
		}
        
        if (purchasedItem.id != m_ItemConfig.id)
        {
		 	return;
		}

		string key = StoreData.Instance.GetProductKey(GameProductID.FullVersion);

		//Set the inventory
		if (purchasedItem.id == key)
		{
			foreach (var i in StoreData.Instance.m_ConfigData)
			{
				m_Inventory.SetQuantity(i.Value.id, 1);
			}
		}
		else
		{	
		    m_Inventory.SetQuantity(m_ItemConfig.id, 1);
		
		    CheckFullVersion();
		}

    
        // Refreshes every subscriber of the signal, including this instance and any
        // StoreItemButton.
        m_RequestUpdatePriceSignal.Dispatch();
        afterPurchased();
    }


    bool NotPurchased(GameProductID ID)
    {
        if (StoreData.Instance.IsPurchased(ID))
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Grants the full version only when all six listed products (HairSalon, CoverShoot, Spa,
    /// WeddingCeremony, AllItems, NoAds) report as purchased, returning at the first missing one.
    /// For example, owning all but NoAds leaves the full version unset.
    /// </summary>
    void CheckFullVersion()
    {
        if (NotPurchased(GameProductID.HairSalon))
        {
            return;
        }

        if (NotPurchased(GameProductID.CoverShoot))
        {
            return;
        }

        if (NotPurchased(GameProductID.Spa))
        {
            return;
        }
        
        if (NotPurchased(GameProductID.WeddingCeremony))
        { 
            return;
        }

        if (NotPurchased(GameProductID.AllItems))
        {
            return;
        }

        if (NotPurchased(GameProductID.NoAds))
        {
            return;
        }

		string key = StoreData.Instance.GetProductKey(GameProductID.FullVersion);
		m_Inventory.SetQuantity(key, 1);
		return;
    }
    
    private bool IsConsumableItem()
    {
        
        // An item with no IAP config id counts as non-consumable. Otherwise the billing service
        // decides.
        if (!string.IsNullOrEmpty(m_ItemConfigModel.GetIAPConfigID(m_ItemConfig.id)))
        {
			return m_BillingService.IsConsumable(m_ItemConfigModel.GetIAPConfigID(m_ItemConfig.id));
        }

        return false;
    }
    
    private bool IsPurchased()
    {

		// Ownership is read from StoreData by product ID, and the config id only gates the check.
		// Before Start loads the config, the item always reads as not owned.
		if ((m_ID != null) && (m_ID != string.Empty))
        {
			return StoreData.Instance.IsPurchased(m_StoreItemID);

        }
        return false; 
    }

    public void UpdatePrice()
    {
        // With a Name label, owned items switch to the ads-removed text and hide the price.
        // Without one, the price label shows the unlocked text. Only the NoAds product with a Name
        // label is moved to local position (0, 3.6, 0).
        if (IsPurchased())
        {
            if (Name != null)
            {
                
                Name.text = GameLocalization.Get("txt_store_ads_removed");
                price.gameObject.SetActive(false);
            }
            else
            {
                price.text = GameLocalization.Get("txt_store_product_unlocked");
            }
            if (ProductID == GameProductID.NoAds && Name != null)
            {
                Name.transform.localPosition = new Vector3(0.0f, 3.6f, 0.0f);
            }
        }
        else
        {
            if (m_ItemConfig != null)
            {
                // Looks up the item's IAP config id, then asks billing for its localized price. An
                // empty result keeps the existing text.
                string priceString = m_ItemConfigModel.GetIAPConfigID(m_ItemConfig.id);
                priceString = m_BillingService.GetLocalizedPriceString(priceString);
                if (!string.IsNullOrEmpty(priceString))
                {
                    price.text = priceString;
                }

                if (Name != null)
                {
                    Name.text = GameLocalization.Get("txt_store_no_ads");
                    price.gameObject.SetActive(true);
                }

            }
        }
    }

    private void OnItemClick()
    {
        string desc = string.Empty;
        // Maps a smaller set of product IDs to click labels than StoreItemButton does, and some
        // labels differ. Unlisted IDs dispatch nothing.
        switch (m_StoreItemID)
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
                desc = "Dudesigner";
                break;
            case GameProductID.WeddingCeremony:
                desc = "Ceremory";
                break;
            case GameProductID.Spa:
                desc = "Spa";
                break;
        }
        
        if (string.IsNullOrEmpty(desc))
        {
            return;
        }

        m_ProducteClickSingle.Dispatch(desc);
    }

    /// <summary>
    /// Each step appends to strinfo and rewrites Name.text, so the label shows how far the trace
    /// got if a later lookup throws. It compares ownership for the same store key as reported by
    /// billing and by the inventory, and it also reassigns m_ItemConfig.
    /// </summary>
    public void TestID()
    {
        string strinfo = "Test value\n";

        this.Name.text = strinfo;

        string key = StoreData.Instance.GetProductKey(m_StoreItemID);
        strinfo += "GameProductID.FullVersion = " + m_StoreItemID.ToString() + "\n";
        this.Name.text = strinfo;

        strinfo += "itemID = " + key +"\n";
        this.Name.text = strinfo;

        strinfo += "m_ItemConfigModel = " + m_ItemConfigModel + "\n";
        this.Name.text = strinfo;

        m_ItemConfig = m_ItemConfigModel.GetItem(key);
        if (m_ItemConfig == null)
        {
            strinfo += "m_ItemConfig == null\n";
        }
        else
        {
            strinfo += "ItemConfig_id = " + m_ItemConfig.id + "\n";
        }
        this.Name.text = strinfo;

        string skkey = StoreData.Instance.GetProductKey(m_StoreItemID);
        strinfo += "StoreData_key = " + skkey + "\n";
        this.Name.text = strinfo; 

        if (m_BillingService.IsPurchased(skkey))
        {
            strinfo += "m_BillingService 已购买\n";
        }
        else
        {
            strinfo += "m_BillingService 未购买\n";
        }
        this.Name.text = strinfo; 

        if (m_Inventory.HasItem(skkey))
        {
            strinfo += "m_Inventory 已购买\n";
        }
        else
        {
            strinfo += "m_Inventory 未购买\n";
        }
        this.Name.text = strinfo;      
    }
}
