/*
 * Tests scene and item locks for each game version, the mini store and lock popups they open,
 * video releases and the interstitial. The constructor sets the version to Spa and the mini store
 * type to Main, and registers the no-internet popup. Dispose sets the version back before the base
 * teardown. ItemButton builds a lock button for a product under one video key, and LockShown reads
 * its Lock child.
 */
using System;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

/// <summary>
/// Listing IDisposable again maps the interface to the new Dispose below, so the test runner calls
/// it instead of the base one.
/// </summary>
public class LockAndAdsTests : GameTest, IDisposable
{
    /// <summary>
    /// The video key that releases an item; AddTempRelease uses the same key.
    /// </summary>
    private const string RvKey = "spa_item_1";

    public LockAndAdsTests()
    {
        StoreScene.Version(GPType.Default, GameSceneID.Spa);
        MiniStoreManager.MiniStoreType = CCStoreType.Main;
        SceneKit.Prefab<AppModalView>(PlayerKey.Store_NoInternet);
    }

    /// <summary>
    /// The version is reset before the world is torn down, so the next test does not start on the
    /// Spa version.
    /// </summary>
    public new void Dispose()
    {
        StoreScene.Version(GPType.Default, GameSceneID.CoverPage);
        base.Dispose();
    }

    /// <summary>
    /// The object is locked while inactive and then activated. One frame runs so the button starts
    /// up before InitRVInfo gives it the product and key.
    /// </summary>
    private static ButtonStateControl ItemButton(GameProductID product)
    {
        GameObject go = SceneKit.Child(null, "Item");
        go.SetActive(false);
        ButtonStateControl button = SceneKit.Lock<ButtonStateControl>(go);
        go.SetActive(true);
        Frames(1);
        button.InitRVInfo(product, RvKey);
        return button;
    }

    /// <summary>
    /// Find returns null when there is no Lock child, so this throws rather than reporting the lock
    /// as hidden.
    /// </summary>
    private static bool LockShown(ButtonStateControl button)
    {
        return button.transform.Find("Lock").gameObject.activeSelf;
    }

    [Fact]
    public void LockedSceneShowsTheLockThenOnceTheMiniStoreAndTheLockAgainAfter()
    {
        SceneLockManager lockPopup = SceneKit.Prefab<SceneLockManager>(PlayerKey.Store_SceneLock);
        SceneKit.Set(lockPopup, "m_BackButton", SceneKit.Button<CCButton>(lockPopup.gameObject, GameButtonID.Scene_Back));
        SceneKit.Set(lockPopup, "m_ScaleRoot", SceneKit.Child(lockPopup.gameObject, "ScaleRoot"));
        StoreScene.MiniStore(PlayerKey.Store_MiniStore);
        SceneKit.RegisterCharacters();
        // A bare scene object is created, and the load-finished signal below triggers the lock
        // check.
        new GameObject("Scene").AddComponent<CCSceneBase>();
        Frames(2);

        Get<GameLoadLevelFinishedSignal>().Dispatch();
        Frames(10);
        Assert.True(StoreScene.IsOpen(PlayerKey.Store_SceneLock));

        // About 40 frames later the lock popup has closed and the mini store has opened on its Spa
        // page, with its type set to ActivityMini.
        Frames(40);
        Assert.False(StoreScene.IsOpen(PlayerKey.Store_SceneLock));
        GameObject mini = GameObject.Find(PlayerKey.Store_MiniStore);
        Assert.True(mini.transform.Find("Spa").gameObject.activeSelf);
        Assert.Equal(CCStoreType.ActivityMini, MiniStoreManager.MiniStoreType);

        // Closing the mini store must bring back the lock popup.
        mini.transform.Find(GameButtonID.Popup_Close.ToString()).GetComponent<CCButton>().OnPointerClick(null);
        Frames(60);
        Assert.True(StoreScene.IsOpen(PlayerKey.Store_SceneLock));
        Assert.False(StoreScene.IsOpen(PlayerKey.Store_MiniStore));
    }

    /// <summary>
    /// PartyEntrance is locked with nothing owned and 0 stars, but not with 3 stars or with both
    /// dance products. On version B, Spa is open and only FullVersion_b unlocks PartyEntrance.
    /// </summary>
    [Theory]
    [InlineData(GPType.Default, GameSceneID.Spa, "", 0, true)]
    [InlineData(GPType.Default, GameSceneID.Spa, "Spa_a", 0, false)]
    [InlineData(GPType.Default, GameSceneID.CoverShoot, "Spa", 0, true)]
    [InlineData(GPType.Default, GameSceneID.HairSalon, "FullVersion", 0, false)]
    [InlineData(GPType.Default, GameSceneID.PartyEntrance, "", 0, true)]
    [InlineData(GPType.Default, GameSceneID.PartyEntrance, "DanceMoves,DanceTime", 0, false)]
    [InlineData(GPType.Default, GameSceneID.PartyEntrance, "", 3, false)]
    [InlineData(GPType.Default, GameSceneID.Map, "", 0, false)]
    [InlineData(GPType.B, GameSceneID.Spa, "", 0, false)]
    [InlineData(GPType.B, GameSceneID.PartyEntrance, "", 0, true)]
    [InlineData(GPType.B, GameSceneID.PartyEntrance, "FullVersion_b", 0, false)]
    public void SceneLockRulesOfEachVersion(GPType group, GameSceneID scene, string owned, int stars, bool locked)
    {
        StoreScene.Version(group, scene);
        // Stars are set before the products are owned, and both are set before the lock is read.
        StarData.Instance.CurStar = stars;
        StoreScene.Own(owned);

        Assert.Equal(locked, Get<StoreData>().IsCurSceneLock);
    }

    /// <summary>
    /// Each version opens a different popup. Only version B does not set the mini store type to
    /// ItemMini.
    /// </summary>
    [Theory]
    [InlineData(GPType.Default, "Panel_MiniStore")]
    [InlineData(GPType.A, "Panel_MiniStore_AType")]
    [InlineData(GPType.B, PlayerKey.Store_NoInternet)]
    public void WithoutAReadyVideoALockedItemOffersTheStore(GPType group, string popup)
    {
        GameData.Instance.CurGpType = group;
        StoreScene.MiniStore(popup);
        ButtonStateControl button = ItemButton(GameProductID.Spa);
        Assert.True(button.StoreState);
        Assert.True(LockShown(button));

        // ShowRV returns true here even though the store popup opens instead of a video.
        Assert.True(button.ShowRV());
        Frames(2);

        Assert.True(StoreScene.IsOpen(popup));
        Assert.Equal(group != GPType.B, MiniStoreManager.MiniStoreType == CCStoreType.ItemMini);
    }

    [Theory]
    [InlineData(GPType.Default, "", false, true)]
    [InlineData(GPType.Default, "Spa", false, false)]
    [InlineData(GPType.Default, "", true, false)]
    [InlineData(GPType.B, "", false, true)]
    [InlineData(GPType.B, "FullVersion_b", false, false)]
    public void ItemLockRules(GPType group, string owned, bool released, bool locked)
    {
        // Owning Spa or FullVersion_b unlocks the item, and so does a release by its video key.
        GameData.Instance.CurGpType = group;
        StoreScene.Own(owned);
        if (released)
        {
            GameData.Instance.AddTempRelease(RvKey);
        }

        ButtonStateControl button = ItemButton(GameProductID.Spa);

        Assert.Equal(locked, button.IsLocked);
        Assert.Equal(locked, LockShown(button));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void AVideoReleaseLastsUntilFiveMinutesAwayFromTheApp(bool focusLostJustNow, bool lockedAgain)
    {
        ButtonStateControl button = ItemButton(GameProductID.Spa);
        GameData.Instance.AddTempRelease(RvKey);
        // The release only shows on the button after the update signal is sent.
        Get<UpdateRvButtonSignal>().Dispatch();
        Assert.False(button.IsLocked);

        // With focus lost and regained at once, the release holds. With only a gain and no loss
        // sent before it, the item locks again.
        if (focusLostJustNow)
        {
            PlayerLoopDriver.SendApplicationFocus(false);
        }
        PlayerLoopDriver.SendApplicationFocus(true);

        Assert.Equal(lockedAgain, button.IsLocked);
        Assert.Equal(lockedAgain, LockShown(button));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InterstitialIsSkippedInTheFirstSessionAndWhenNoAdIsReady(bool laterSession)
    {
        if (laterSession)
        {
            // Restart raises the session number to 2 while keeping the data folder.
            Restart();
        }
        bool? shown = null;
        CCInterstitialControl interstitial = GameMainController.Instance.Interstitial;

        // Show is run as a coroutine and reports its result through the callback, so shown stays
        // null until a frame runs.
        interstitial.StartCoroutine(interstitial.Show(result => shown = result));
        Frames(1);

        Assert.Equal(laterSession ? 2 : 1, CCBehavior.SessionNumber);
        Assert.False(shown);
        // Sound must still be enabled after an interstitial that did not show.
        Assert.True(CCSound.GetSoundEnable());
    }
}
