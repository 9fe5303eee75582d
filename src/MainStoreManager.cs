/*
 * Runs the main store popup: it prepares its buttons and the point the popup opens from, handles
 * button and product clicks, and updates inventory after restores and purchases. Start takes
 * StartPos from a scene button chosen by curButtonID, and Show and Hide use it as the origin of
 * the popup animation. Handlers are attached to the product-click, restore and store-state signals
 * in AddListeners and detached in RemoveListeners. A successful restore marks owned products in
 * m_Inventory, asks StoreData to apply its bundle rules and dispatches a price update. Closing the
 * popup while the current scene is locked opens the scene-lock panel.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class MainStoreManager : CCPopupView
{
    /// <summary>恢复按钮界面对象</summary>
    [SerializeField]
    private GameObject m_RestoreBtn;

    /// <summary>去除广告按钮界面对象</summary>
    [SerializeField]
    private GameObject m_RemoveAdsBtn;

    /// <summary>左下按钮的位置</summary>
    [SerializeField]
    private GameObject m_PosLeftBottom;

    /// <summary>缩放的对象</summary>
    [SerializeField]
    private GameObject m_ScaleRoot;

    /// <summary>商城按钮</summary>
    private CCButton mStoreBtn;

    /// <summary>目标位置</summary>
    private Vector3 mTargetPos;

    /// <summary>
    /// Read by Start to choose which scene button gives StartPos. ItemStore matches the ItemStore
    /// button, and any other value matches the GoStore button.
    /// </summary>
    public GameButtonID curButtonID;

    /// <summary>请求更新价格信号</summary>
    [Inject]
    public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    /// <summary>游戏物品库存状态</summary>
    [Inject]
    public InventoryStateModel m_Inventory { get; set; }

    /// <summary>物品选择信号</summary>
    [Inject]
    public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

    /// <summary>购买恢复成功信号</summary>
    [Inject]
    public PurchasesRestoredSignal m_RestoredSignal { get; set; }

    /// <summary>IAP配置信息模块</summary>
    [Inject]
    public IAPConfigModel m_IAPConfigModel { get; set; }

    /// <summary>计费服务模块</summary>
    [Inject]
    public IBillingService m_BillingService { get; set; }

    /// <summary>产品库接口</summary>
    [Inject]
    public StoreData m_StoreData { get; set; }

    /// <summary>购买更新商店状态信号</summary>
    [Inject]
    public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }

    /// <summary>网络检查工具类</summary>
    [Inject]
    public NetworkCheck networkCheck { get; set; }

    /// <summary>恢复购买商品信号</summary>
    [Inject]
    public RequestRestoreSignal requestRestoreSignal { get; set; }

    protected override void AddListeners()
    {
        m_ProducteClickSingle.AddListener(OnProductClick);
        m_RestoredSignal.AddListener(OnRestoreEvent);
        m_UpdateStoreStateSingal.AddListener(AfterPurchased);
        // The store's own handlers are attached before the base class attaches its listeners.
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        m_ProducteClickSingle.RemoveListener(OnProductClick);
        m_RestoredSignal.RemoveListener(OnRestoreEvent);
        m_UpdateStoreStateSingal.RemoveListener(AfterPurchased);
        // Each removal matches an AddListeners call, so the handlers stop running once this view
        // removes its listeners.
        base.RemoveListeners();
    }

    protected override void Start()
    {
        // The view is set to full scale before reading the anchor's world position, because at
        // scale zero every child sits on the pivot. It is then collapsed to zero so it stays
        // hidden until Show runs.
        transform.localScale = Vector3.one;
        StartPos = m_PosLeftBottom.transform.position;
        transform.localScale = Vector3.zero;
        //判断是否试玩版
        int lPosy = GameData.Instance.IsDefaultVersion ? -336 : -250;
        if (m_RestoreBtn != null)
        {
            m_RestoreBtn.gameObject.SetActive(false);
        }
        if (m_RemoveAdsBtn != null)
        {
            m_RemoveAdsBtn.transform.localPosition = new Vector3(0, lPosy, 0);
        }

        popupkey = "store";

        //避免应用商店审核直接点击 Reset 按钮将PlayerPrefs删除 客户端崩溃
        if (!GameData.TestMode)
        {
            // Outside TestMode the God, Reset and party-test shortcut buttons are hidden, so only
            // test builds can reach GodPurchase, StoreReset and PartyGod.
            CCButton[] btns = transform.GetComponentsInChildren<CCButton>();
            for (int i = 0, len = btns.Length; i < len; i++)
            {
                CCButton button = btns[i];
                if (button.ButtonID == GameButtonID.Store_God || button.ButtonID == GameButtonID.Store_Reset || button.ButtonID == GameButtonID.Store_test_party)
                {
                    button.gameObject.SetActive(false);
                }
            }
        }

        // The first matching scene button replaces the left-bottom fallback in StartPos. If no
        // button matches, StartPos keeps the m_PosLeftBottom position.
        CCButton[] btmBtn = GameMainController.SceneManager.GetComponentsInChildren<CCButton>();
        foreach (var item in btmBtn)
        {
            if (curButtonID == GameButtonID.ItemStore)
            {
                if (item.ButtonID == GameButtonID.ItemStore)
                {
                    StartPos = item.transform.position; break;
                }
            }
            else
            {
                if (item.ButtonID == GameButtonID.GoStore)
                {
                    StartPos = item.transform.position; break;
                }
            }
        }
        // base.Start runs last, after StartPos and the button layout are set.
        base.Start();
    }

    protected override bool OnBackButtonPress()
    {
        // The back button records a "Close" click for analytics, then closes the popup. It returns
        // true to report that the press was handled.
        OnProductClick("Close");
        ClosePopup();
        return true;
    }

    protected override void OnButtonClick(CCButton button)
    {
        // The base handler runs first for every button, and then the store-specific IDs are
        // handled here.
        base.OnButtonClick(button);

        switch (button.ButtonID)
        {
            case GameButtonID.Popup_Close:
                ClosePopup();
                OnProductClick("Close");
                break;

            case GameButtonID.Store_Restore:
                Restore();
                break;

            case GameButtonID.Store_God:
                GodPurchase();
                break;

            case GameButtonID.Store_Reset:
                StoreReset();
                break;

            case GameButtonID.Store_test_party:
                PartyGod(button);
                break;

            default:
                break;
        }
    }

    /// <summary>派对BUG-测试</summary>
    private void PartyGod(CCButton buuton)
    {
        PartyData.Instance.partyGod = true;
        buuton.GetComponentInChildren<Text>().text = "Party God";
    }

    /// <summary>点击恢复购买</summary>
    private void Restore()
    {
        // The restore request is sent only when there is a connection. Otherwise a no-internet
        // popup is shown and no signal is dispatched.
        if (networkCheck.HasInternetConnection())
        {
            requestRestoreSignal.Dispatch();
        }
        else
        {
            GameMainController.Instance.ShowPopup("Store_NoInternet", IModalMaskType.NonMasked);
        }
    }

    /// <summary>注释-购买后处理</summary>
    private void AfterPurchased()
    {
        // Bound to StoreUpdateStateSignal, so it also fires when GodPurchase dispatches that
        // signal, not only after real purchases.
        SendPurchasedFlurry();
    }

    /// <summary>商城购买的快捷方式-充钱变神</summary>
    private void GodPurchase()
    {
        // Sets quantity 1 for every configured product id, including the _a and _b variants,
        // without going through billing. Price and state signals then refresh the UI.
        foreach (var item in StoreData.Instance.m_ConfigData)
        {
            string key = item.Value.id;
            m_Inventory.SetQuantity(key, 1);
        }
        m_RequestUpdatePriceSignal.Dispatch();
        m_UpdateStoreStateSingal.Dispatch();
    }

    /// <summary>快捷操作所用-重置存档数据</summary>
    private void StoreReset()
    {
        // Clears PlayerPrefs, the cache and the local game.db file on disk. Objects already loaded
        // in memory keep their state, which is why the message asks for a restart.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Caching.CleanCache();
        string filePath = Application.persistentDataPath + "/DB/" + "game.db";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        CCLog.ShowPopMsg("please restart the game, make sure the reset availably", 3f);
    }

    public override void OnDelayClose()
    {
        base.OnDelayClose();
        // After the base close logic runs, the scene-lock panel is shown if the current scene is
        // still locked.
        if (m_StoreData.IsSceneLocked(GameData.Instance.CurSceneID))
        {
            m_MainCtrl.ShowPopup("Panel_SceneLock", IModalMaskType.NonMasked);
        }
    }

    private void SendPurchasedFlurry()
    {
        var sceneID = m_MainCtrl.gameData.CurSceneID;
        CCFlurry.OnPurchase(sceneID, CCStoreType.Main);
    }

    private void OnProductClick(string pItem)
    {
        // A null or empty product name is ignored, so nothing is sent to analytics.
        if (string.IsNullOrEmpty(pItem))
        {
            return;
        }
        // The event name is the current scene's name followed by "_Mainstore", and the clicked
        // name is sent under the "Click" key.
        string lMsg = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_Mainstore";
        CCFlurry.CountWithLuanchInfo(lMsg, "Click", pItem);
    }

    #region 展示弹出窗口

    protected override float Show()
    {
        // Outside the Map scene the popup only scales m_ScaleRoot up in place and does not move
        // it.
        if (TabTale.Zenmenia.GameData.Instance.CurSceneID != GameSceneID.Map)
        {
            this.transform.localScale = Vector3.one;
            m_ScaleRoot.transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
            return 0.5f;
        }
        if (curButtonID == GameButtonID.ItemStore)
        {
            this.transform.localScale = Vector3.one;
            // The layout position is saved before m_ScaleRoot is moved to StartPos, so the move
            // tween brings it back to where it was laid out. The return value of 0.5 matches the
            // tween length.
            Vector3 targetPos = m_ScaleRoot.transform.position;
            m_ScaleRoot.transform.position = StartPos;
            m_ScaleRoot.transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.move(m_ScaleRoot, targetPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
        }
        else
        {
            this.transform.localScale = Vector3.one;
            Vector3 targetPos = m_ScaleRoot.transform.position;
            m_ScaleRoot.transform.position = StartPos;
            m_ScaleRoot.transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            LeanTween.scale(m_ScaleRoot, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.move(m_ScaleRoot, targetPos, 0.5f).setEase(LeanTweenType.easeInOutSine);
        }

        return 0.5f;
    }

    protected override float Hide()
    {
        // Outside the Map scene Hide only scales down. On the Map it also moves back to StartPos,
        // with no easing set.
        if (TabTale.Zenmenia.GameData.Instance.CurSceneID != GameSceneID.Map)
        {
            LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
            return 0.5f;
        }
        LeanTween.scale(m_ScaleRoot, Vector3.zero, 0.5f);
        LeanTween.move(m_ScaleRoot, StartPos, 0.5f);
        return 0.5f;
    }

    #endregion

    /// <summary>
    /// Handles the restore result. A failed restore changes nothing.
    /// </summary>
    private void OnRestoreEvent(bool success)
    {
        if (success)
        {
            string lAKey = StoreData.Instance.GetProductKey(GameProductID.FullVersion);
            bool lFalsHas = false;
            // If billing reports the FullVersion product as purchased, every configured product
            // gets quantity 1. Otherwise a product gets quantity 1 only when its own IAP id is
            // purchased.
            string aKey = m_IAPConfigModel.GetIAPId(lAKey);
            if (m_BillingService.IsPurchased(aKey))
            {
                lFalsHas = true;
            }

            foreach (var itme in StoreData.Instance.m_ConfigData)
            {
                string key = itme.Value.id;
                string bKey = m_IAPConfigModel.GetIAPId(key);
                if (lFalsHas || m_BillingService.IsPurchased(bKey))
                {
                    m_Inventory.SetQuantity(key, 1);
                }
            }

            // Runs after the inventory writes, so owning every separate pack can be turned into
            // full-version ownership before prices refresh.
            StoreData.Instance.CheckFullversion();
            m_RequestUpdatePriceSignal.Dispatch();
        }
    }

    /// <summary>
    /// World-space point the popup grows from and shrinks back to on the Map. Start sets it first
    /// from m_PosLeftBottom and then from a matching scene button.
    /// </summary>
    private Vector3 StartPos;
}
