/*
 * Tests what the game does at start-up and across restarts. The test base boots the game, and
 * Restart starts it again; the tests expect saved records to survive that restart, so most tests
 * write some state, restart and check what comes back. The checks cover the launch and session
 * counters, saved outfits and counters, scene-state names, played minutes, signal-driven commands,
 * the recorded group, the pause popup, the sound button and the splash logo. Tests that change
 * shared statics (CurGpType, ShouldShowSessionStart, CurrentUICulture) set them back before they
 * end, so later tests start from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootStartsTheSessionCountsLaunchesAndReadsTheRecordsOnTheNextStart()
    {
        // The record model from the container must be the very object that GameData holds, so that
        // reads through either one see the same store.
        GameRecordStateModel record = Get<GameRecordStateModel>();
        Assert.NotNull(GameMainController.Instance);
        Assert.Same(GameData.Instance, Get<GameData>());
        Assert.Same(GameData.Instance, GameMainController.Instance.gameData);
        Assert.Same(record, GameData.Instance.recordStateModel);
        // On a fresh boot the app counts as newly installed and the launch counter reads 1. After
        // one Restart the flag is false and the counter reads 2.
        Assert.True(GameData.Instance.AppIsNewInstalled);
        Assert.Equal(1, record.GetInt(PlayerKey.UB_LuanchTimes));
        Assert.Equal(GameData.DefaultCharacterName, record.GetString(PlayerKey.CharacterName));
        Assert.True(record.HasKey(PlayerKey.CharacterFans));
        // Product keys are built from the product id, so the key for the b variant ends in
        // "_fullversion_b".
        Assert.EndsWith("_fullversion_b", StoreData.Instance.GetProductKey(GameProductID.FullVersion_b));
        Assert.False(StoreData.Instance.IsPurchased(GameProductID.FullVersion));

        Restart();
        Assert.False(GameData.Instance.AppIsNewInstalled);
        Assert.Equal(2, Get<GameRecordStateModel>().GetInt(PlayerKey.UB_LuanchTimes));
        // SessionNumber follows the launch counter: it reads 2 after one restart.
        Assert.Equal(2, CCBehavior.SessionNumber);
    }

    [Fact]
    public void SavedOutfitsAndCountersLoadOnTheNextStart()
    {
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 4, 2);
        CCCharacterSaveData saved = new CCCharacterSaveData(GameCharacterID.Girl);
        saved.m_DressList.Add(top);
        // Save is called before Restart so that the outfit is already in the records when the
        // restarted game reads them.
        Get<CCCharacterManager>().SetDressData(saved);
        Get<CCCharacterManager>().Save();
        // A Done click that enters the map raises DoneNumber to 1, as the theory below also shows
        // for other scenes.
        CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.Map);
        CCBehavior.AddEntriesCount();
        CCBehavior.SetFirstGuideFinished();

        Restart();
        // Assert.Equal on lists compares element by element, so the loaded outfit must hold
        // exactly the one saved top.
        Assert.Equal(new List<CCDressItemData> { top }, Get<CCCharacterManager>().GetDressData(GameCharacterID.Girl));
        Assert.Equal(1, CCBehavior.DoneNumber);
        Assert.Equal(1, CCBehavior.EntriesCount);
        Assert.True(CCBehavior.FirstFlowFinished);
    }

    /// <summary>
    /// Each row gives the entry, the scene, whether the first guide is done, the expected state
    /// name and the expected done count. Only From_Done_Click raises the count, and only to 1. A
    /// finished first guide changes the prefix from "1_" to "2_". A map click on Spa names it
    /// "Spa_locked", while From_Other gives plain "Spa".
    /// </summary>
    [Theory]
    [InlineData(SceneEnterEventType.From_Other, GameSceneID.MyWeddingAlbum, false, "map_wedding_album", 0)]
    [InlineData(SceneEnterEventType.From_Other, GameSceneID.Spa, false, "Spa", 0)]
    [InlineData(SceneEnterEventType.From_Map_Click, GameSceneID.Spa, false, "Spa_locked", 0)]
    [InlineData(SceneEnterEventType.From_Done_Click, GameSceneID.MakeUp, false, "1_MU_unlocked", 1)]
    [InlineData(SceneEnterEventType.From_Done_Click, GameSceneID.MakeUp, true, "2_MU_unlocked", 1)]
    public void SceneStateNamesTheEntryAndCountsDoneClicks(SceneEnterEventType entry, GameSceneID scene, bool firstGuideDone, string name, int done)
    {
        // The group is forced to Default so the expected names do not depend on a group left over
        // from another test.
        GameData.Instance.CurGpType = GPType.Default;
        if (firstGuideDone)
        {
            CCBehavior.SetFirstGuideFinished();
        }
        CCBehavior.SetSceneState(entry, scene);
        Assert.Equal(name, CCBehavior.sceneStateName);
        Assert.Equal(entry.GetName(), CCBehavior.sceneEnterEvent);
        Assert.Equal(done, CCBehavior.DoneNumber);
        // The done count is kept in the records under UB_DoneNumber as well as on CCBehavior.
        Assert.Equal(done, Get<GameRecordStateModel>().GetInt(PlayerKey.UB_DoneNumber));
    }

    [Fact]
    public void PlayedMinutesAreCountedAndKept()
    {
        // GameDuration counts whole minutes of play. It reads 3 after this run and still reads 3
        // after Restart, so the count is kept in the records.
        PlayerLoopDriver.Run(19, 10f);
        Assert.Equal(3, CCBehavior.GameDuration);

        Restart();
        Assert.Equal(3, CCBehavior.GameDuration);
    }

    [Fact]
    public void FirstSceneCommandsRunOnceAndSessionStartOnEveryPsdkSession()
    {
        // LogTap collects log output while the using block is open, and Count tells how many
        // collected lines contain the given text.
        using (LogTap log = new LogTap())
        {
            GameData.Instance.ShouldShowSessionStart = false;
            // With the flag off, a PSDK session start logs nothing from ShowSessionStartCommand.
            Get<PsdkSessionStartSignal>().Dispatch();
            Assert.Equal(0, log.Count("[ShowSessionStartCommand]"));

            GameData.Instance.ShouldShowSessionStart = true;
            // The first-scene signal logs neither first_scene_loaded nor a session start here,
            // even with the flag on.
            Get<FirstSceneLoadedSignal>().Dispatch();
            Assert.Equal(0, log.Count("first_scene_loaded"));
            Assert.Equal(0, log.Count("[ShowSessionStartCommand]"));
            // With the flag on, each PSDK session start runs the command once, so two dispatches
            // give two log lines.
            Get<PsdkSessionStartSignal>().Dispatch();
            Get<PsdkSessionStartSignal>().Dispatch();
            Assert.Equal(2, log.Count("[ShowSessionStartCommand]"));
        }
        // The flag is set back off so later tests do not show the session start.
        GameData.Instance.ShouldShowSessionStart = false;
    }

    [Fact]
    public void RecordedGroupAppliesAtStartAndTheFirstConfigurationFallsBackToIt()
    {
        // Setting B and then Default still leaves B applied on the next start, so Default does not
        // replace the recorded group.
        GameData.Instance.CurGpType = GPType.B;
        GameData.Instance.CurGpType = GPType.Default;
        Restart();
        Assert.Equal(GPType.B, GameData.Instance.CurGpType);
        Assert.False(GameData.Instance.IsDefaultVersion);

        // The handler is read by name from the PSDK event system and called directly, which acts
        // as a configuration load.
        Action configurationLoaded = SceneKit.Get<Action>(PsdkEventSystem.Instance, "onConfigurationLoaded");
        Get<GameRecordStateModel>().SetData(PlayerKey.GP_Type, "A");
        // The first load takes A from the record. The second load, with B in the record, leaves A
        // in place, so only the first configuration falls back to the record.
        configurationLoaded();
        Assert.Equal(GPType.A, GameData.Instance.CurGpType);
        Get<GameRecordStateModel>().SetData(PlayerKey.GP_Type, "B");
        configurationLoaded();
        Assert.Equal(GPType.A, GameData.Instance.CurGpType);
        GameData.Instance.CurGpType = GPType.Default;
    }

    [Fact]
    public void PausePopupStopsTimeUntilItCloses()
    {
        // The PausePopup component is added to the registered prefab so that ShowPopup builds a
        // popup that carries it.
        SceneKit.Prefab<AppModalView>("PausePopup").gameObject.AddComponent<PausePopup>();
        Time.timeScale = 1f;

        GameMainController.Instance.ShowPopup("PausePopup");
        // Two frames let the popup open. While it shows, the time scale is 0.
        Frames(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameMainController.Instance.isPopupShowing);

        Get<CCPopupViewCloseSignal>().Dispatch();
        // Thirty frames give the close time to finish, after which the time scale is back to 1.
        Frames(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameMainController.Instance.isPopupShowing);
    }

    [Fact]
    public void SoundButtonTurnsSoundOffAndOn()
    {
        CCSound.SetSoundEnable(true);
        GameObject go = new GameObject("SoundButton");
        // The object stays inactive until Image and the view are both added. Unity delays Awake on
        // an inactive object until it is activated, so the view starts with its Image already
        // present.
        go.SetActive(false);
        go.AddComponent<Image>();
        SoundButtonView button = go.AddComponent<SoundButtonView>();
        go.SetActive(true);
        Frames(1);
        Assert.True(button.isOn);

        // Each click toggles the sound. Turning it off disables sound and mutes the Music and Main
        // layers; the second click enables sound and unmutes Music.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.False(CCSound.GetSoundEnable());
        Assert.True(CCSound.IsLayerMuted(SoundLayer.Music));
        Assert.True(CCSound.IsLayerMuted(SoundLayer.Main));

        button.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(CCSound.GetSoundEnable());
        Assert.False(CCSound.IsLayerMuted(SoundLayer.Music));
    }

    /// <summary>
    /// The Chinese logo shows only under zh-CN, and the other logo shows under every listed culture
    /// except zh-TW. A hidden logo is scaled to zero.
    /// </summary>
    [Theory]
    [InlineData("zh-CN", true, true)]
    [InlineData("zh-TW", false, false)]
    [InlineData("en-US", false, true)]
    [InlineData("ja-JP", true, false)]
    [InlineData("de-DE", false, true)]
    public void SplashLogoShowsOnlyForItsLanguage(string culture, bool chineseLogo, bool shown)
    {
        CultureInfo saved = CultureInfo.CurrentUICulture;
        // The UI culture is process-wide, so the finally block restores the saved one even when an
        // assertion fails.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            GameObject go = new GameObject("Logo");
            go.SetActive(false);
            // The logo starts at scale (2, 2, 1), which tells a logo left as it was (shown) apart
            // from one set to zero (hidden).
            go.transform.localScale = new Vector3(2f, 2f, 1f);
            go.AddComponent<GameInitLogoView>().IsChinese = chineseLogo;
            go.SetActive(true);
            Frames(1);
            Assert.Equal(shown ? new Vector3(2f, 2f, 1f) : Vector3.zero, go.transform.localScale);
        }
        finally
        {
            CultureInfo.CurrentUICulture = saved;
        }
    }
}
