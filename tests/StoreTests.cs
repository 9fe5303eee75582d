/*
 * Tests the store flows: opening the main store for each player group, buying and restoring
 * without billing, the bundle rules applied when a purchase completes, price labels, the mini
 * store, the special offer and the party limit popup. StoreScene holds the shared helpers. Own
 * writes inventory quantities directly, so a test can own products without buying them, and
 * Version resets the group, scene, stars, lock times and mini store type. The StoreTests
 * constructor resets to the default group on the map and registers the no-internet modal, and
 * Dispose resets again on the cover page, so each test starts from the same store state.
 */
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the store jobs add to the scene kit: the mini store, the popups open, the products owned,
/// and the version and scene the store rules read.
/// </summary>
public static class StoreScene
{
    /// <summary>The mini store: its scale root, close button and one button object per product.</summary>
    public static MiniStoreManager MiniStore(string popup)
    {
        // Builds the mini store prefab with its scale root, close button and one child per
        // product.
        MiniStoreManager mini = SceneKit.Prefab<MiniStoreManager>(popup);
        SceneKit.Set(mini, "m_ScaleRoot", SceneKit.Child(mini.gameObject, "ScaleRoot"));
        SceneKit.Button<CCButton>(mini.gameObject, GameButtonID.Popup_Close);
        // Each product button starts inactive and is stored in the field named "m_" plus the
        // product name, so a test can see which ones the manager turns on.
        foreach (string name in new[] { "AllItems", "HairSalon", "Spa", "CoverShoot", "DancePack", "DanceMove", "DanceTime", "FullVersion" })
        {
            GameObject button = SceneKit.Child(mini.gameObject, name);
            button.SetActive(false);
            SceneKit.Set(mini, "m_" + name, button);
        }
        return mini;
    }

    public static bool IsOpen(string popup)
    {
        // GameObject.Find only returns active objects, so a popup that was deactivated counts as
        // closed.
        return GameObject.Find(popup) != null;
    }

    /// <summary>Records the named products (comma-separated) in the inventory, as a purchase would.</summary>
    public static void Own(string products)
    {
        var inventory = GameTest.Get<InventoryStateModel>();
        // Empty entries are dropped, so an empty string owns nothing. Each name must match a
        // GameProductID member exactly or Enum.Parse throws; "DanceMoves,DanceTime" sets both
        // products' keys to quantity 1.
        foreach (string name in products.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            inventory.SetQuantity(StoreData.Instance.GetProductKey((GameProductID)Enum.Parse(typeof(GameProductID), name)), 1);
        }
    }

    public static void Version(GPType type, GameSceneID scene)
    {
        // The group is set before the scene is entered from the map, and the cleanup calls follow,
        // so the scene entry uses the new group.
        GameData.Instance.CurGpType = type;
        SceneKit.Enter(scene, GameSceneID.Map);
        GameData.Instance.ClearRvRelease();
        StarData.Instance.Clear();
        SceneLockManager.ClearShowTime();
        MiniStoreManager.MiniType = CCMiniStoreType.Normal;
    }
}

public class StoreTests : GameTest, IDisposable
{
    private readonly InventoryStateModel m_Inventory;

    public StoreTests()
    {
        StoreScene.Version(GPType.Default, GameSceneID.Map);
        m_Inventory = Get<InventoryStateModel>();
        // Registers the no-internet modal prefab so the buy and restore tests can find it open.
        SceneKit.Prefab<AppModalView>(PlayerKey.Store_NoInternet);
    }

    /// <summary>
    /// The class lists IDisposable again, so the interface maps to this method rather than the base
    /// one; xUnit therefore runs the reset first and then the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        StoreScene.Version(GPType.Default, GameSceneID.CoverPage);
        base.Dispose();
    }

    /// <summary>
    /// Registers the store prefab under the popup name, then opens it by clicking an ItemStore
    /// button in a bare scene. The live store is looked up afterwards because the shown instance
    /// need not be the registered one.
    /// </summary>
    private MainStoreManager OpenMainStore(string popup)
    {
        MainStoreManager store = SceneKit.Prefab<MainStoreManager>(popup);
        SceneKit.Set(store, "m_PosLeftBottom", SceneKit.Child(store.gameObject, "LeftBottom"));
        SceneKit.Set(store, "m_ScaleRoot", SceneKit.Child(store.gameObject, "ScaleRoot"));
        SceneKit.Button<CCButton>(store.gameObject, GameButtonID.Store_Restore);
        SceneKit.RegisterCharacters();
        var scene = new GameObject("Scene");
        scene.AddComponent<CCSceneBase>();
        CCButton button = SceneKit.Button<CCButton>(scene, GameButtonID.ItemStore);
        // Two frames let the scene and button start before the click, and 20 frames let the popup
        // open afterwards.
        Frames(2);
        button.OnPointerClick(null);
        Frames(20);
        return UnityEngine.Object.FindObjectOfType<MainStoreManager>();
    }

    /// <summary>
    /// The button is created inactive so its product and price label are set before it activates,
    /// and only no-ads buttons get a name label. One frame then passes before it is returned.
    /// </summary>
    private static T ItemButton<T>(GameProductID product) where T : StoreItemButton
    {
        T button = SceneKit.Asleep<T>(null, "Buy");
        GameObject go = button.gameObject;
        button.ProductID = product;
        SceneKit.Set(button, "price", SceneKit.Child<Text>(go, "Price"));
        if (button is StoreItemNoadsButton)
        {
            SceneKit.Set(button, "m_ItemName", SceneKit.Child<Text>(go, "Name"));
        }
        go.SetActive(true);
        Frames(1);
        return button;
    }

    [Theory]
    [InlineData(GPType.Default, "Panel_MainStore")]
    [InlineData(GPType.A, "Panel_MainStore_AType")]
    [InlineData(GPType.B, "Panel_MainStore_BType")]
    public void SceneStoreButtonOpensTheGroupsMainStore(GPType group, string popup)
    {
        // The group is set before opening, so the store picks the popup registered for that group.
        GameData.Instance.CurGpType = group;

        MainStoreManager store = OpenMainStore(popup);

        Assert.True(StoreScene.IsOpen(popup));
        Assert.Equal(GameButtonID.ItemStore, store.curButtonID);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BuyingWithoutBillingShowsNoInternetUnlessOwned(bool owned)
    {
        if (owned)
        {
            StoreScene.Own("Spa");
        }
        StoreItemButton buy = ItemButton<StoreItemButton>(GameProductID.Spa);

        buy.OnPointerClick(null);
        Frames(1);

        // Without ownership the click opens the no-internet modal; with ownership no modal appears
        // and the product reads as purchased.
        Assert.Equal(!owned, StoreScene.IsOpen(PlayerKey.Store_NoInternet));
        Assert.Equal(owned, Get<StoreData>().IsPurchased(GameProductID.Spa));
    }

    /// <summary>
    /// Each row owns some products, dispatches a successful purchase result and checks one product.
    /// For example, owning both dance packs makes UltimateDance count as purchased but one pack
    /// does not; in group B, owning Spa counts toward FullVersion while Spa_a does not.
    /// </summary>
    [Theory]
    [InlineData(GPType.Default, "DanceMoves,DanceTime", GameProductID.UltimateDance, true)]
    [InlineData(GPType.Default, "DanceMoves", GameProductID.UltimateDance, false)]
    [InlineData(GPType.Default, "HairSalon,CoverShoot,Spa,DanceMoves,DanceTime,AllItems,NoAds", GameProductID.FullVersion, true)]
    [InlineData(GPType.Default, "HairSalon,CoverShoot,Spa,UltimateDance,AllItems", GameProductID.FullVersion, false)]
    [InlineData(GPType.Default, "FullVersion", GameProductID.Spa, true)]
    [InlineData(GPType.Default, "HairSalon_a", GameProductID.HairSalon, true)]
    [InlineData(GPType.B, "NoAds_b", GameProductID.NoAds, true)]
    [InlineData(GPType.B, "NoAds_b", GameProductID.FullVersion, false)]
    [InlineData(GPType.B, "Spa", GameProductID.FullVersion, true)]
    [InlineData(GPType.B, "Spa_a", GameProductID.FullVersion, false)]
    public void PurchaseResultAppliesTheBundleRules(GPType group, string owned, GameProductID product, bool purchased)
    {
        GameData.Instance.CurGpType = group;
        StoreScene.Own(owned);

        Get<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult(IAPResult.Success));

        Assert.Equal(purchased, Get<StoreData>().IsPurchased(product));
    }

    [Theory]
    [InlineData(IAPResult.Success, true)]
    [InlineData(IAPResult.Failed, false)]
    public void OnlyASuccessfulPurchaseMergesPacksAndRefreshesTheStore(IAPResult result, bool merged)
    {
        // Counts store refresh signals, so the test can check the store refreshes exactly once on
        // success and never on failure.
        int refreshes = 0;
        Get<StoreUpdateStateSignal>().AddListener(() => refreshes++);
        StoreScene.Own("DanceMoves,DanceTime");

        Get<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult(result));

        // A merge adds the UltimateDance item to the inventory from the two dance packs owned
        // above.
        Assert.Equal(merged, m_Inventory.HasItem(Get<StoreData>().GetProductKey(GameProductID.UltimateDance)));
        Assert.Equal(merged ? 1 : 0, refreshes);
    }

    [Fact]
    public void PricesComeFromTheConfiguredIAPAndReadUnlockedOnceOwned()
    {
        StoreData store = Get<StoreData>();
        string key = store.GetProductKey(GameProductID.CoverShoot);
        StoreItemButton buy = ItemButton<StoreItemButton>(GameProductID.CoverShoot);
        Text price = buy.GetComponentInChildren<Text>();

        // The configured IAP id is the product key itself; with no price string the label stays
        // empty.
        Assert.Equal(key, Get<IAPConfigModel>().GetIAPId(key));
        Assert.Equal("Store_Product", store.GetItemData(key).category);
        Assert.Equal(string.Empty, store.GetPriceString(key));
        Assert.Equal(string.Empty, price.text);

        StoreScene.Own("CoverShoot");
        Get<StoreUpdatePriceSignal>().Dispatch();

        // Once the product is owned, a price update replaces the label with the localized unlocked
        // text.
        Assert.Equal(GameLocalization.Get(PlayerKey.Store_txt_Unlocked), price.text);
    }

    [Fact]
    public void NoAdsButtonHidesItsPriceOnceOwned()
    {
        StoreItemNoadsButton buy = ItemButton<StoreItemNoadsButton>(GameProductID.NoAds);
        Assert.True(buy.transform.Find("Price").gameObject.activeSelf);

        StoreScene.Own("NoAds");
        Get<StoreUpdatePriceSignal>().Dispatch();

        Assert.False(buy.transform.Find("Price").gameObject.activeSelf);
        Assert.Equal(GameLocalization.Get(PlayerKey.Store_Name_Ads_Removed), buy.transform.Find("Name").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RestoreNeedsTheNetworkAndMergesWhatItRestores(bool success)
    {
        MainStoreManager store = OpenMainStore("Panel_MainStore");
        // Owns every part that the bundle rule merges into FullVersion.
        StoreScene.Own("HairSalon,CoverShoot,Spa,DanceMoves,DanceTime,AllItems,NoAds");

        store.transform.Find(GameButtonID.Store_Restore.ToString()).GetComponent<CCButton>().OnPointerClick(null);
        Frames(1);
        Get<PurchasesRestoredSignal>().Dispatch(success);

        // The restore click opens the no-internet modal in both cases, and FullVersion is merged
        // only when the restore reports success.
        Assert.True(StoreScene.IsOpen(PlayerKey.Store_NoInternet));
        Assert.Equal(success, m_Inventory.HasItem(Get<StoreData>().GetProductKey(GameProductID.FullVersion)));
    }

    [Theory]
    [InlineData(CCMiniStoreType.Normal, GameSceneID.HairSalon, "HairSalon")]
    [InlineData(CCMiniStoreType.Normal, GameSceneID.Map, "AllItems")]
    [InlineData(CCMiniStoreType.DanceTime, GameSceneID.Spa, "DanceTime")]
    public void MiniStoreKeepsTheButtonOfItsTypeAndSceneAndClosesOnPurchase(CCMiniStoreType type, GameSceneID scene, string shown)
    {
        // Scene and mini store type are set before the popup opens, because together they decide
        // which product button stays visible.
        GameData.Instance.SetCurSceneID(scene);
        MiniStoreManager.MiniType = type;
        StoreScene.MiniStore("Panel_MiniStore");

        Get<GameMainController>().ShowPopup(PlayerKey.Store_MiniStore);
        Frames(20);

        Transform opened = GameObject.Find("Panel_MiniStore").transform;
        Assert.True(opened.Find(shown).gameObject.activeSelf);
        Assert.Equal(4, opened.childCount);

        // A store state update closes the mini store, as a purchase would.
        Get<StoreUpdateStateSignal>().Dispatch();
        Frames(20);
        Assert.False(StoreScene.IsOpen("Panel_MiniStore"));
    }

    [Theory]
    [InlineData(GPType.Default, GameProductID.FullVersion)]
    [InlineData(GPType.A, GameProductID.FullVersion_a)]
    [InlineData(GPType.B, GameProductID.FullVersion_b)]
    public void SpecialOfferSellsTheGroupsFullVersion(GPType group, GameProductID product)
    {
        // The group decides which full-version product the offer's buy button is given when the
        // popup opens.
        GameData.Instance.CurGpType = group;
        SpecialOfferPopup offer = SceneKit.Prefab<SpecialOfferPopup>("store_fullversion");
        StoreItemButton buy = SceneKit.Button<StoreItemButton>(offer.gameObject, GameButtonID.Store_Btn);
        SceneKit.Set(buy, "price", SceneKit.Child<Text>(buy.gameObject, "Price"));
        SceneKit.Set(offer, "buyButton", buy);

        Get<GameMainController>().ShowPopup("store_fullversion");
        Frames(2);

        Assert.Equal(product, UnityEngine.Object.FindObjectOfType<SpecialOfferPopup>().GetComponentInChildren<StoreItemButton>().ProductID);
    }

    [Fact]
    public void PartyLimitShowsTheStarsAndClosesOnPurchase()
    {
        StarData.Instance.CurStar = 1;
        PartyLimitPopupControl limit = SceneKit.Prefab<PartyLimitPopupControl>(PlayerKey.Party_EnterLimit);
        SceneKit.Set(limit, "m_StarText", SceneKit.Child<Text>(limit.gameObject, "Stars"));
        SceneKit.Set(limit, "m_Starbar", SceneKit.Child<Image>(limit.gameObject, "Bar"));

        Get<GameMainController>().ShowPopup(PlayerKey.Party_EnterLimit);
        Frames(2);

        Transform opened = GameObject.Find(PlayerKey.Party_EnterLimit).transform;
        // One star out of the shown total: the label reads "1 / 3" and the bar fill matches 1/3 to
        // three decimal places.
        Assert.Equal("1 / 3", opened.Find("Stars").GetComponent<Text>().text);
        Assert.Equal(1f / 3f, opened.Find("Bar").GetComponent<Image>().fillAmount, 3);

        // A store state update closes the limit popup.
        Get<StoreUpdateStateSignal>().Dispatch();
        Frames(20);
        Assert.False(StoreScene.IsOpen(PlayerKey.Party_EnterLimit));
    }
}
