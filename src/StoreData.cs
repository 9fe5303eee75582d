/*
 * Holds the store's product catalogue and answers whether products, items and scenes are unlocked.
 * Start publishes this component through the static Instance and then fills m_ConfigData with
 * three product families: base ids, _a ids and two _b ids. Each entry is registered in the IAP and
 * item config models, so lookups fail until Start has run. A product counts as owned if the local
 * inventory has it, or else if billing reports it, and a billing hit is copied into the inventory.
 * Which family counts depends on gameData.IsDefaultVersion. Bundle rules write quantity 1 for
 * covered products, and a successful purchase reapplies them and dispatches the price and state
 * signals.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class StoreData : GameView
{
    /// <summary> 游戏产品信息字典(GameProductID, 产品信息) </summary>
    public Dictionary<GameProductID, StoreConfigData> m_ConfigData = new Dictionary<GameProductID, StoreConfigData>();
    /// <summary>
    /// Backing field for Instance. It stays null until Start runs on this component.
    /// </summary>
    private static StoreData _this;

    public StoreData()
    {
    }

    public static StoreData Instance
    {
        get
        {
            return _this;
        }
    }

    /// <summary> 游戏数据 </summary>
    [Inject]
    public GameData gameData { get; set; }

    /// <summary> 计费服务模块 </summary>
    [Inject]
    public IBillingService m_BillingService { get; set; }

    /// <summary> 恢复购买回调信号 </summary>
    [Inject]
    public PurchasesRestoredSignal purchaseRestoredSingal { get; set; }

    /// <summary> IAP购买结束信号 </summary>
    [Inject]
    public IAPPurchaseDoneSignal m_PurchaseDoneSignal { get; set; }

    /// <summary> Item配置信息模块 </summary>
    [Inject]
    public ItemConfigModel m_ItemConfigModel { get; set; }

    /// <summary> IAP配置信息模块 </summary>
    [Inject]
    public IAPConfigModel m_IAPConfigModel { get; set; }

    /// <summary> 游戏物品库存状态 </summary>
    [Inject]
    public InventoryStateModel m_Inventory { get; set; }

    /// <summary> 购买后更为价格信号 </summary>
    [Inject]
    public StoreUpdatePriceSignal m_UpdateStorePriceSingal { get; set; }

    /// <summary> 购买后修改状态信号 </summary>
    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }

    protected override void Start()
    {
        base.Start();
        // Instance is published before InitInfo, so the catalogue is empty for any caller that
        // reads Instance between these two steps.
        _this = this;
        InitInfo();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_PurchaseDoneSignal.AddListener(OnPurchasedDone);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_PurchaseDoneSignal.RemoveListener(OnPurchasedDone);
    }

    protected void InitInfo()
    {
        // noAdsIap is set only on the full-version and no-ads entries of each family.
        StoreConfigData lDataFul = new StoreConfigData("com.zenmenia.promqueen.fullversion", "fullversion", false);

        lDataFul.noAdsIap = true;
        m_ConfigData.Add(GameProductID.FullVersion, lDataFul);
        StoreConfigData lDataStep = new StoreConfigData("com.zenmenia.promqueen.hairsalon", "hairsalon", false);

        m_ConfigData.Add(GameProductID.HairSalon, lDataStep);
        StoreConfigData lDataViewer = new StoreConfigData("com.zenmenia.promqueen.covershoot", "covershoot", false);

        m_ConfigData.Add(GameProductID.CoverShoot, lDataViewer);
        StoreConfigData lDataDanceMove = new StoreConfigData("com.zenmenia.promqueen.dancemoves", "dancemoves", false);

        m_ConfigData.Add(GameProductID.DanceMoves, lDataDanceMove);
        StoreConfigData lDataDanceTime = new StoreConfigData("com.zenmenia.promqueen.dancetime", "dancetime", false);

        m_ConfigData.Add(GameProductID.DanceTime, lDataDanceTime);
        StoreConfigData lDataDance = new StoreConfigData("com.zenmenia.promqueen.dancepack", "dancepack", false);

        m_ConfigData.Add(GameProductID.UltimateDance, lDataDance);
        StoreConfigData lDataSpa = new StoreConfigData("com.zenmenia.promqueen.spa", "Spa", false);

        m_ConfigData.Add(GameProductID.Spa, lDataSpa);

        StoreConfigData lDataAllItem = new StoreConfigData("com.zenmenia.promqueen.allitems", "allitems", false);

        m_ConfigData.Add(GameProductID.AllItems, lDataAllItem);
        StoreConfigData lDataNoAds = new StoreConfigData("com.zenmenia.promqueen.noads", "noads", false);

        lDataNoAds.noAdsIap = true;
        m_ConfigData.Add(GameProductID.NoAds, lDataNoAds);

        StoreConfigData lDataFullA = new StoreConfigData("com.zenmenia.promqueen_fullversion_a", "fullversion_a", false);

        lDataFullA.noAdsIap = true;
        m_ConfigData.Add(GameProductID.FullVersion_a, lDataFullA);
        StoreConfigData lDataStepA = new StoreConfigData("com.zenmenia.promqueen_hairsalon_a", "hairsalon_a", false);

        m_ConfigData.Add(GameProductID.HairSalon_a, lDataStepA);
        StoreConfigData lDataViewerA = new StoreConfigData("com.zenmenia.promqueen_covershoot_a", "covershoot_a", false);

        m_ConfigData.Add(GameProductID.CoverShoot_a, lDataViewerA);
        StoreConfigData lDataDanceMoveA = new StoreConfigData("com.zenmenia.promqueen_dancemoves_a", "dancemoves_a", false);

        m_ConfigData.Add(GameProductID.DanceMoves_a, lDataDanceMoveA);
        StoreConfigData lDataDanceTimeA = new StoreConfigData("com.zenmenia.promqueen_dancetime_a", "dancetime_a", false);

        m_ConfigData.Add(GameProductID.DanceTime_a, lDataDanceTimeA);
        StoreConfigData lDataDanceA = new StoreConfigData("com.zenmenia.promqueen_dancepack_a", "dancepack_a", false);

        m_ConfigData.Add(GameProductID.UltimateDance_a, lDataDanceA);
        StoreConfigData lDataSpaA = new StoreConfigData("com.zenmenia.promqueen_spa_a", "Spa_a", false);

        m_ConfigData.Add(GameProductID.Spa_a, lDataSpaA);

        StoreConfigData lDataAllItemA = new StoreConfigData("com.zenmenia.promqueen_allitems_a", "allitems_a", false);

        m_ConfigData.Add(GameProductID.AllItems_a, lDataAllItemA);
        StoreConfigData lDataNoAdsA = new StoreConfigData("com.zenmenia.promqueen_noads_a", "noads_a", false);

        lDataNoAdsA.noAdsIap = true;
        m_ConfigData.Add(GameProductID.NoAds_a, lDataNoAdsA);

        StoreConfigData lDataFullb = new StoreConfigData("com.zenmenia.promqueen_fullversion_b", "fullversion_b", false);

        lDataFullb.noAdsIap = true;
        m_ConfigData.Add(GameProductID.FullVersion_b, lDataFullb);

        StoreConfigData lDataNoAdsb = new StoreConfigData("com.zenmenia.promqueen_noads_b", "noads_b", false);

        lDataNoAdsb.noAdsIap = true;
        m_ConfigData.Add(GameProductID.NoAds_b, lDataNoAdsb);

        // Every entry is registered in both config models. Later GetIAPId and GetItem calls depend
        // on these rows.
        foreach (StoreConfigData data in m_ConfigData.Values)
        {
            m_IAPConfigModel.AddRow(data.GetDBIAPData());
            m_ItemConfigModel.AddRow(data.GetDBItemData());
        }
    }

    public string GetProductKey(GameProductID ID)
    {
        // Returns the product's id. An unknown id is logged and gives an empty string.
        if (m_ConfigData.ContainsKey(ID))
        {
            return m_ConfigData[ID].id;
        }
        Debug.LogError(string.Format("{0} is exist in StoreData", ID));
        return string.Empty;
    }

    /// <summary>判断商品是否已经购买</summary>
    private bool IsPurchasedProductBase(GameProductID ID)
    {
        // The local inventory is checked first. If only billing reports the purchase, the item is
        // written into the inventory so later checks succeed locally. Every path writes a log at
        // error level.
        string key = Instance.GetProductKey(ID);
        string iapkey = m_IAPConfigModel.GetIAPId(key);
        if (m_Inventory.HasItem(key))
        {
            Debug.LogError(ID + "---loction record  purchase----" + iapkey);
            return true;
        }
        else
        {
            if (m_BillingService.IsPurchased(iapkey))
            {
                Debug.LogError(ID + "---billingservice record  purchase----" + iapkey);
                if (!m_Inventory.HasItem(key))
                {
                    m_Inventory.SetQuantity(key, 1);
                }
                return true;
            }
            Debug.LogError(ID + "---no purchased----" + iapkey);
            return false;
        }
    }

    private bool IsPurchasedProduct(GameProductID ID)
    {
        // In the default version a base id and its _a twin both count: asking for Spa checks Spa
        // and then Spa_a. The _b ids have no pair in relationId, so they give an empty list and
        // return false here.
        if (gameData.IsDefaultVersion)
        {
            List<GameProductID> list = relationId(ID);
            foreach (GameProductID id in list)
            {
                if (IsPurchasedProductBase(id))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return IsPurchasedProductBase(ID);
        }
    }

    /// <summary>判断商品是否已购买，先判断Fullversion再各个判断单独购买商品</summary>
    public bool IsPurchased(GameProductID ID)
    {
        // In the non-default version, owning any base product or FullVersion_b unlocks every id.
        // Past those checks, the NoAds ids map to NoAds_b, the FullVersion ids map to
        // FullVersion_b, and any other id is reported as not purchased.
        if (!gameData.IsDefaultVersion)
        {
            if (HavePurchasedAnyAProduct())
            {
                return true;
            }
            if (IsPurchasedProduct(GameProductID.FullVersion_b))
            {
                return true;
            }
            if (ID == GameProductID.NoAds || ID == GameProductID.NoAds_b)
            {
                return IsPurchasedProduct(GameProductID.NoAds_b);
            }
            else if (ID == GameProductID.FullVersion || ID == GameProductID.FullVersion_b)
            {
                return IsPurchasedProduct(GameProductID.FullVersion_b);
            }
            return false;
        }
        else
        {
            // In the default version, the full version (or its _a twin) unlocks everything.
            // Otherwise CheckFullversion may first promote a complete set of packs, and then the
            // requested id is checked.
            if (IsPurchasedProduct(GameProductID.FullVersion))
            {
                return true;
            }
            CheckFullversion();
            return IsPurchasedProduct(ID);
        }
    }

    /// <summary>检查FullVersion，各单独包都已购买时标记所有包已购买</summary>
    public void CheckFullversion()
    {
        // Returns at once if the full version is already owned. CheckPartyData runs first so that
        // owning DanceMoves and DanceTime counts as UltimateDance in the checks below.
        if (IsPurchasedProduct(GameProductID.FullVersion))
        {
            return;
        }
        CheckPartyData();

        // Every required pack must be owned: HairSalon, CoverShoot, Spa, UltimateDance, AllItems
        // and NoAds. The first one missing ends the method and writes nothing.
        if (!IsPurchasedProduct(GameProductID.HairSalon))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.CoverShoot))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.Spa))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.UltimateDance))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.AllItems))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.NoAds))
        {
            return;
        }

        string fullversionKey = Instance.GetProductKey(GameProductID.FullVersion);
        m_Inventory.SetQuantity(fullversionKey, 1);
        // Once the full version is granted, every configured id gets quantity 1, including the _a
        // and _b variants.
        foreach (KeyValuePair<GameProductID, StoreConfigData> item in Instance.m_ConfigData)
        {
            string key = item.Value.id;
            m_Inventory.SetQuantity(key, 1);
        }
    }

    public bool HavePurchasedAnyAProduct()
    {
        // Checks only base ids and returns at the first one owned. In the non-default version
        // IsPurchasedProduct checks just that id, so buying any base product unlocks everything
        // there. Each check can copy a billing hit into the inventory.
        List<GameProductID> list = new List<GameProductID>()
        {
            GameProductID.CoverShoot,
            GameProductID.DanceMoves,
            GameProductID.DanceTime,
            GameProductID.AllItems,
            GameProductID.HairSalon,
            GameProductID.NoAds,
            GameProductID.FullVersion,
            GameProductID.Spa,
            GameProductID.UltimateDance,
        };
        foreach (GameProductID id in list)
        {
            Debug.LogError("checkout purchased------" + id);
            if (IsPurchasedProduct(id))
            {
                Debug.LogError("have purchased------" + id);
                return true;
            }
        }
        return false;
    }

    /// <summary>检查哪2个包买了就标记成UltimateDance包已买</summary>
    private void CheckPartyData()
    {
        // Owning both DanceMoves and DanceTime marks UltimateDance and both packs as owned. If
        // either pack is missing, nothing is written.
        if (IsPurchasedProduct(GameProductID.UltimateDance))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.DanceMoves))
        {
            return;
        }

        if (!IsPurchasedProduct(GameProductID.DanceTime))
        {
            return;
        }

        string dance = Instance.GetProductKey(GameProductID.UltimateDance);
        m_Inventory.SetQuantity(dance, 1);
        string dm = Instance.GetProductKey(GameProductID.DanceMoves);
        m_Inventory.SetQuantity(dm, 1);
        string dt = Instance.GetProductKey(GameProductID.DanceTime);
        m_Inventory.SetQuantity(dt, 1);
    }

    /// <summary>判断商品是否需要上锁</summary>
    public bool IsItemLocked(GameItemID ID)
    {
        // An item is unlocked if it has no product, its product is purchased, it is temporarily
        // released, or its stored count is above zero. Only when all four tests fail is it locked.
        GameProductID pid = gameData.GetItemPruductID(ID);
        if (pid == GameProductID.None)
        {
            return false;
        }
        if (IsPurchased(pid))
        {
            return false;
        }
        if (gameData.IsTempReleased(ID))
        {
            return false;
        }
        if (GetItemCount(ID) > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>判断商品是否需要上锁</summary>
    public bool IsItemLocked(GameProductID pProductID, string pRVStr)
    {
        // Works like the item overload but takes the release key as a string and has no count
        // check.
        if (pProductID == GameProductID.None)
        {
            return false;
        }
        if (IsPurchased(pProductID))
        {
            return false;
        }
        if (gameData.IsTempReleased(pRVStr))
        {
            return false;
        }
        return true;
    }

    public bool IsCurSceneLock
    {
        get
        {
            return IsSceneLocked(gameData.CurSceneID);
        }
    }

    public bool IsSceneLocked(GameSceneID pSceneID)
    {
        // The default version locks Spa, CoverShoot, HairSalon and PartyEntrance until their own
        // products are owned. The non-default version locks only PartyEntrance, keyed on
        // FullVersion. In both, PartyEnterEnable opens PartyEntrance without a purchase, and any
        // scene not listed is never locked.
        if (gameData.IsDefaultVersion)
        {
            switch (pSceneID)
            {
                case GameSceneID.Spa:
                    if (!IsPurchased(GameProductID.Spa))
                    {
                        return true;
                    }
                    break;
                case GameSceneID.CoverShoot:
                    if (!IsPurchased(GameProductID.CoverShoot))
                    {
                        return true;
                    }
                    break;
                case GameSceneID.HairSalon:
                    if (!IsPurchased(GameProductID.HairSalon))
                    {
                        return true;
                    }
                    break;
                case GameSceneID.PartyEntrance:
                    if (StarData.Instance.PartyEnterEnable)
                    {
                        return false;
                    }
                    if (!IsPurchased(GameProductID.UltimateDance))
                    {
                        return true;
                    }
                    break;
            }
        }
        else
        {
            switch (pSceneID)
            {
                case GameSceneID.PartyEntrance:
                    if (StarData.Instance.PartyEnterEnable)
                    {
                        return false;
                    }
                    if (!IsPurchased(GameProductID.FullVersion))
                    {
                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    public int GetItemCount(GameItemID ID)
    {
        // Returns -1 whenever the full version is owned, and the stored count otherwise.
        // IsItemLocked treats -1 as not above zero.
        int lValue = gameData.GetItemCount(ID.ToString());

        if (IsPurchased(GameProductID.FullVersion))
        {
            return lValue = -1;
        }
        return lValue;
    }

    /// <summary>添加行为池</summary>
    private void AddBehavior()
    {
        // Creates a child object named "BehaviorInfo" that holds a CCBehavior component.
        GameObject lObj = new GameObject("BehaviorInfo");
        lObj.transform.parent = this.transform;
        lObj.AddComponent<CCBehavior>();
    }

    private void OnPurchasedDone(PurchaseIAPResult result)
    {
        Debug.LogError("---purchase Done--" + result.result);
        // Any result other than SUCCESS is ignored. The dance pack is handled first, then
        // full-version spread, then the bundle promotion, and the signals come last so the UI
        // refreshes after the inventory is final.
        if (result.result != IABResult.SUCCESS)
        {
            return;
        }
        BuyDancePack();
        BuyFullVersion();
        CheckFullversion();
        m_UpdateStorePriceSingal.Dispatch();
        m_UpdateStoreStateSingal.Dispatch();
    }

    /// <summary>购买FullVersion后手动设定所有的包都购买过</summary>
    private void BuyFullVersion()
    {
        string lFullKey = Instance.GetProductKey(GameProductID.FullVersion);
        bool lFalsHas = false;
        // Reads only billing, not the inventory. If the full version is purchased, every id gets
        // quantity 1. Otherwise each id gets quantity 1 only if billing reports its own IAP id.
        string iapId = m_IAPConfigModel.GetIAPId(lFullKey);
        if (m_BillingService.IsPurchased(iapId))
        {
            lFalsHas = true;
        }

        foreach (KeyValuePair<GameProductID, StoreConfigData> itme in Instance.m_ConfigData)
        {
            string key = itme.Value.id;
            string bKey = m_IAPConfigModel.GetIAPId(key);
            if (lFalsHas || m_BillingService.IsPurchased(bKey))
            {
                Debug.LogError(bKey+"-----------" + m_BillingService.IsPurchased(bKey) + "-------" + lFalsHas);
                m_Inventory.SetQuantity(key, 1);
            }
        }
    }

    /// <summary>购买DancePack后手动设置里面的2个包都购置过</summary>
    private void BuyDancePack()
    {
        string lDancePackKey = Instance.GetProductKey(GameProductID.UltimateDance);
        bool lFalsHas = false;
        // If billing reports the dance pack, DanceMoves and DanceTime get quantity 1. The pack's
        // own entry is not written here.
        string iapId = m_IAPConfigModel.GetIAPId(lDancePackKey);
        if (m_BillingService.IsPurchased(iapId))
        {
            lFalsHas = true;
        }

        if (lFalsHas)
        {
            string lMoveKey = Instance.GetProductKey(GameProductID.DanceMoves);
            m_Inventory.SetQuantity(lMoveKey, 1);
            string lTimeKey = Instance.GetProductKey(GameProductID.DanceTime);
            m_Inventory.SetQuantity(lTimeKey, 1);
        }
    }

    /// <summary>获取物品的配置信息</summary>
    /// <param name="itemId">物品ID</param>
    public ItemConfigData GetItemData(string itemId)
    {
        // Looks up the item row that InitInfo registered for this id.
        return m_ItemConfigModel.GetItem(itemId);
    }

    /// <summary>获取物品的本地化价格信息</summary>
    /// <param name="itemId">物品ID</param>
    public string GetPriceString(string itemId)
    {
        // A null or empty id gives an empty string. Otherwise the id is mapped to its IAP id, and
        // billing formats that product's price.
        if (string.IsNullOrEmpty(itemId))
        {
            return string.Empty;
        }
        string ccc = m_IAPConfigModel.GetIAPId(itemId);
        return m_BillingService.GetLocalizedPriceString(ccc);
    }

    private List<GameProductID> relationId(GameProductID id)
    {
        // Pairs each base id with its _a twin, in either direction. Any other id, such as a _b id
        // or None, gives an empty list.
        List<GameProductID> list = new List<GameProductID>();
        switch (id)
        {
            case GameProductID.AllItems:
            case GameProductID.AllItems_a:
                list.Add(GameProductID.AllItems);
                list.Add(GameProductID.AllItems_a);
                break;
            case GameProductID.CoverShoot:
            case GameProductID.CoverShoot_a:
                list.Add(GameProductID.CoverShoot);
                list.Add(GameProductID.CoverShoot_a);
                break;
            case GameProductID.DanceMoves:
            case GameProductID.DanceMoves_a:
                list.Add(GameProductID.DanceMoves);
                list.Add(GameProductID.DanceMoves_a);
                break;
            case GameProductID.DanceTime:
            case GameProductID.DanceTime_a:
                list.Add(GameProductID.DanceTime);
                list.Add(GameProductID.DanceTime_a);
                break;
            case GameProductID.FullVersion:
            case GameProductID.FullVersion_a:
                list.Add(GameProductID.FullVersion);
                list.Add(GameProductID.FullVersion_a);
                break;
            case GameProductID.HairSalon:
            case GameProductID.HairSalon_a:
                list.Add(GameProductID.HairSalon);
                list.Add(GameProductID.HairSalon_a);
                break;
            case GameProductID.NoAds:
            case GameProductID.NoAds_a:
                list.Add(GameProductID.NoAds);
                list.Add(GameProductID.NoAds_a);
                break;
            case GameProductID.Spa:
            case GameProductID.Spa_a:
                list.Add(GameProductID.Spa);
                list.Add(GameProductID.Spa_a);
                break;
            case GameProductID.UltimateDance:
            case GameProductID.UltimateDance_a:
                list.Add(GameProductID.UltimateDance);
                list.Add(GameProductID.UltimateDance_a);
                break;
        }
        return list;
    }
}

/// <summary>
/// Signal that carries the name of a clicked product. MainStoreManager.OnProductClick listens to it
/// and sends the name to analytics.
/// </summary>
public class ProducteItemClickSingle : Signal<string>
{
}
