using System;
using System.Reflection;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the few objects the store jobs touch: popup prefabs under their Resources names (an active
/// root under an inactive holder, so it wakes when instantiated, as a prefab asset does), and scene
/// views with their serialized fields set as Unity's scene loading would.
/// </summary>
public static class StoreScene
{
    public static T Prefab<T>(string path) where T : Component
    {
        var holder = new GameObject(path + " asset");
        holder.SetActive(false);
        var root = Child(holder, path);
        Resources.RegisterPrefab(path, root);
        return root.AddComponent<T>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Button<T>(GameObject parent, GameButtonID id) where T : CCButton
    {
        T button = Child(parent, id.ToString()).AddComponent<T>();
        button.ButtonID = id;
        return button;
    }

    public static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    /// <summary>The bride's prefabs that a scene's start loads: the body, bones and basic hair.</summary>
    public static void RegisterBride()
    {
        GameObject girl = Prefab<Animator>("girl_prefabs").gameObject;
        girl.AddComponent<CCCharacterControl>();
        CCCharacterBoneControl bone = Child(girl, "Bone").AddComponent<CCCharacterBoneControl>();
        GameObject pelvis = Child(bone.gameObject, "Bip001 Pelvis");
        Child(Child(Child(Child(pelvis, "Bip001 Spine"), "Bip001 Spine1"), "Bip001 Spine2"), "Bip001 Neck");
        Set(bone, "m_MainBone", pelvis);
        CCCharacterBody body = Prefab<CCCharacterBody>("girl_body");
        body.m_bodyMeshRenderer = Mesh(body.gameObject);
        body.m_HeadMeshRenderer = Mesh(body.gameObject);
        body.m_EyeMeshRenderer = Mesh(body.gameObject);
        body.m_EyelashMeshRenderer = Mesh(body.gameObject);
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.EyeBlow = Mesh(body.gameObject).gameObject;
        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
            {
                Mesh(Prefab<Transform>(item.GetDefaultPrefabsPath()).gameObject);
                Resources.RegisterPrefab(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
            }
        }
    }

    private static SkinnedMeshRenderer Mesh(GameObject parent)
    {
        SkinnedMeshRenderer renderer = Child(parent, "Mesh").AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        return renderer;
    }

    /// <summary>The mini store: its scale root, close button and one button object per product.</summary>
    public static MiniStoreManager MiniStore(string popup)
    {
        MiniStoreManager mini = Prefab<MiniStoreManager>(popup);
        Set(mini, "m_ScaleRoot", Child(mini.gameObject, "ScaleRoot"));
        Button<CCButton>(mini.gameObject, GameButtonID.Popup_Close);
        foreach (string name in new[] { "AllItems", "HairSalon", "Spa", "CoverShoot", "DancePack", "DanceMove", "DanceTime", "FullVersion" })
        {
            GameObject button = Child(mini.gameObject, name);
            button.SetActive(false);
            Set(mini, "m_" + name, button);
        }
        return mini;
    }

    public static bool IsOpen(string popup)
    {
        return GameObject.Find(popup) != null;
    }

    /// <summary>Records the named products (comma-separated) in the inventory, as a purchase would.</summary>
    public static void Own(string products)
    {
        var inventory = ((strange.extensions.context.impl.CrossContext)strange.extensions.context.impl.Context.firstContext)
            .injectionBinder.GetInstance<InventoryStateModel>();
        foreach (string name in products.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            inventory.SetQuantity(StoreData.Instance.GetProductKey((GameProductID)Enum.Parse(typeof(GameProductID), name)), 1);
        }
    }

    public static void Version(GPType type, GameSceneID scene)
    {
        GameData.Instance.CurGpType = type;
        GameData.Instance.SetCurSceneID(GameSceneID.Map);
        GameData.Instance.SetCurSceneID(scene);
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
        StoreScene.Prefab<AppModalView>(PlayerKey.Store_NoInternet);
    }

    public new void Dispose()
    {
        StoreScene.Version(GPType.Default, GameSceneID.CoverPage);
        base.Dispose();
    }

    private MainStoreManager OpenMainStore(string popup)
    {
        MainStoreManager store = StoreScene.Prefab<MainStoreManager>(popup);
        StoreScene.Set(store, "m_PosLeftBottom", StoreScene.Child(store.gameObject, "LeftBottom"));
        StoreScene.Set(store, "m_ScaleRoot", StoreScene.Child(store.gameObject, "ScaleRoot"));
        StoreScene.Button<CCButton>(store.gameObject, GameButtonID.Store_Restore);
        StoreScene.RegisterBride();
        var scene = new GameObject("Scene");
        scene.AddComponent<CCSceneBase>();
        CCButton button = StoreScene.Button<CCButton>(scene, GameButtonID.ItemStore);
        Frames(2);
        button.OnPointerClick(null);
        Frames(20);
        return UnityEngine.Object.FindObjectOfType<MainStoreManager>();
    }

    private static T ItemButton<T>(GameProductID product) where T : StoreItemButton
    {
        var go = new GameObject("Buy");
        go.SetActive(false);
        T button = go.AddComponent<T>();
        button.ProductID = product;
        StoreScene.Set(button, "price", StoreScene.Child(go, "Price").AddComponent<Text>());
        if (button is StoreItemNoadsButton)
        {
            StoreScene.Set(button, "m_ItemName", StoreScene.Child(go, "Name").AddComponent<Text>());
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

        Assert.Equal(!owned, StoreScene.IsOpen(PlayerKey.Store_NoInternet));
        Assert.Equal(owned, Get<StoreData>().IsPurchased(GameProductID.Spa));
    }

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
        int refreshes = 0;
        Get<StoreUpdateStateSignal>().AddListener(() => refreshes++);
        StoreScene.Own("DanceMoves,DanceTime");

        Get<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult(result));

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

        Assert.Equal(key, Get<IAPConfigModel>().GetIAPId(key));
        Assert.Equal("Store_Product", store.GetItemData(key).category);
        Assert.Equal(string.Empty, store.GetPriceString(key));
        Assert.Equal(string.Empty, price.text);

        StoreScene.Own("CoverShoot");
        Get<StoreUpdatePriceSignal>().Dispatch();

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
        StoreScene.Own("HairSalon,CoverShoot,Spa,DanceMoves,DanceTime,AllItems,NoAds");

        store.transform.Find(GameButtonID.Store_Restore.ToString()).GetComponent<CCButton>().OnPointerClick(null);
        Frames(1);
        Get<PurchasesRestoredSignal>().Dispatch(success);

        Assert.True(StoreScene.IsOpen(PlayerKey.Store_NoInternet));
        Assert.Equal(success, m_Inventory.HasItem(Get<StoreData>().GetProductKey(GameProductID.FullVersion)));
    }

    [Theory]
    [InlineData(CCMiniStoreType.Normal, GameSceneID.HairSalon, "HairSalon")]
    [InlineData(CCMiniStoreType.Normal, GameSceneID.Map, "AllItems")]
    [InlineData(CCMiniStoreType.DanceTime, GameSceneID.Spa, "DanceTime")]
    public void MiniStoreKeepsTheButtonOfItsTypeAndSceneAndClosesOnPurchase(CCMiniStoreType type, GameSceneID scene, string shown)
    {
        GameData.Instance.SetCurSceneID(scene);
        MiniStoreManager.MiniType = type;
        StoreScene.MiniStore("Panel_MiniStore");

        Get<GameMainController>().ShowPopup(PlayerKey.Store_MiniStore);
        Frames(20);

        Transform opened = GameObject.Find("Panel_MiniStore").transform;
        Assert.True(opened.Find(shown).gameObject.activeSelf);
        Assert.Equal(4, opened.childCount);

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
        GameData.Instance.CurGpType = group;
        SpecialOfferPopup offer = StoreScene.Prefab<SpecialOfferPopup>("store_fullversion");
        StoreItemButton buy = StoreScene.Button<StoreItemButton>(offer.gameObject, GameButtonID.Store_Btn);
        StoreScene.Set(buy, "price", StoreScene.Child(buy.gameObject, "Price").AddComponent<Text>());
        StoreScene.Set(offer, "buyButton", buy);

        Get<GameMainController>().ShowPopup("store_fullversion");
        Frames(2);

        Assert.Equal(product, UnityEngine.Object.FindObjectOfType<SpecialOfferPopup>().GetComponentInChildren<StoreItemButton>().ProductID);
    }

    [Fact]
    public void PartyLimitShowsTheStarsAndClosesOnPurchase()
    {
        StarData.Instance.CurStar = 1;
        PartyLimitPopupControl limit = StoreScene.Prefab<PartyLimitPopupControl>(PlayerKey.Party_EnterLimit);
        StoreScene.Set(limit, "m_StarText", StoreScene.Child(limit.gameObject, "Stars").AddComponent<Text>());
        StoreScene.Set(limit, "m_Starbar", StoreScene.Child(limit.gameObject, "Bar").AddComponent<Image>());

        Get<GameMainController>().ShowPopup(PlayerKey.Party_EnterLimit);
        Frames(2);

        Transform opened = GameObject.Find(PlayerKey.Party_EnterLimit).transform;
        Assert.Equal("1 / 3", opened.Find("Stars").GetComponent<Text>().text);
        Assert.Equal(1f / 3f, opened.Find("Bar").GetComponent<Image>().fillAmount, 3);

        Get<StoreUpdateStateSignal>().Dispatch();
        Frames(20);
        Assert.False(StoreScene.IsOpen(PlayerKey.Party_EnterLimit));
    }
}
