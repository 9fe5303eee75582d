/*
 * Tests of the game's scene flow, run through the stubbed player loop in fixed 1/30 s frames. The
 * base class starts the game in a fresh data folder, and the constructor here adds the game-play
 * type, characters and transition that the scene tests need. The tests cover a scene switch that
 * passes through "Empty", the star progress bar (filling, completing, saving and resuming, touch
 * input), story dialogue, the age gate on the cover page, and restoring a saved transform. LogTap
 * gathers the log lines of each step so a test can count analytics events and check that no
 * exception was logged.
 */
using System;
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneFlowTests : GameTest
{
    public SceneFlowTests()
    {
        GameData.Instance.CurGpType = GPType.Default;
        SceneKit.RegisterCharacters();
        SceneKit.Transition();
    }

    /// <summary>
    /// Activates the object that SceneKit.Asleep returns for the named scene and hands back its
    /// scene component.
    /// </summary>
    private static CCSceneBase Scene(string name)
    {
        CCSceneBase scene = SceneKit.Asleep<CCSceneBase>(null, name);
        scene.gameObject.SetActive(true);
        return scene;
    }

    [Theory]
    [InlineData(GameSceneID.CoverPage, "Cover", GameSceneID.Map, "Map")]
    [InlineData(GameSceneID.Map, "Map", GameSceneID.Dress_Girl, "DU")]
    public void EnterScenePassesThroughEmptyToTheTargetScene(GameSceneID from, string fromName, GameSceneID to, string toName)
    {
        // The first request for the target runs while the second request, for Spa, arrives before
        // any frame has passed, so the visited scenes show whether that second request is dropped.
        SceneKit.Enter(from, GameSceneID.LogoBack);
        CCSceneBase current = Scene(from.GetSceneName());
        Frames(2);
        int finished = 0;
        Get<GameLoadLevelFinishedSignal>().AddListener(() => finished++);
        List<string> scenes = new List<string>();

        using (LogTap log = new LogTap())
        {
            GameMainController.EnterScene(to);
            GameMainController.EnterScene(GameSceneID.Spa);
            // Runs at most 120 frames (4 s), stopping once the load-finished signal has fired.
            for (int i = 0; i < 120 && finished == 0; i++)
            {
                Frames(1);
                if (i == 0)
                {
                    // One frame after the requests, the controller still reports Ready.
                    Assert.Equal(SceneStatus.Ready, GameMainController.SceneStaus);
                }
                string active = SceneManager.GetActiveScene().name;
                // Records each scene name only when it differs from the last one, so the list
                // holds transitions and not frames.
                if (scenes.Count == 0 || scenes[scenes.Count - 1] != active)
                {
                    scenes.Add(active);
                    if (active == to.GetSceneName())
                    {
                        // The stub loads an empty scene, so the test builds the target scene's
                        // object itself as soon as that scene becomes active.
                        Scene(active);
                    }
                }
            }
            Frames(3);

            // The Spa request never shows up: only the stop at "Empty" and the first target
            // appear.
            Assert.Equal(new[] { "Empty", to.GetSceneName() }, scenes.ToArray());
            Assert.Equal(1, finished);
            // Unity's overloaded == reports the old scene object as null once the load has
            // destroyed it.
            Assert.True(current == null);
            Assert.Equal(to, GameData.Instance.CurSceneID);
            Assert.Equal(from, GameData.Instance.lastSceneId);
            Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
            Assert.True(GameMainController.Instance.GetTouchEnable());
            Assert.True(GameMainController.sceneSwitchControl == null);
            Assert.Equal(1, log.Count("[Analytics] " + fromName + "_Unlocked_Duration"));
            Assert.Equal(1, log.Count("[Analytics] Scene_Entered { Scene=" + toName));
            Assert.Empty(log.Exceptions);
        }
    }

    /// <summary>
    /// Sets up the bar under an inactive root, activates it only afterwards, then runs two frames.
    /// </summary>
    private static GameProcessBarManager Bar()
    {
        GameObject root = new GameObject("ProcessBar");
        root.SetActive(false);
        GameProcessBarManager bar = SceneKit.ProcessBar(root);
        root.SetActive(true);
        Frames(2);
        return bar;
    }

    [Fact]
    public void StarsFillTheBarAndCompleteTheSceneOnce()
    {
        SceneKit.Enter(GameSceneID.Spa, GameSceneID.Map);
        StarData.Instance.Clear();
        SceneKit.Prefab("FinishStarProfab");
        int completions = SceneCountData.Instance.Get(GameSceneID.Spa);
        GameProcessBarManager bar = Bar();
        int finished = 0;
        Get<ProcessBarFinishedSignal>().AddListener(() => finished++);

        using (LogTap log = new LogTap())
        {
            // The two additions total 120, yet the bar ends at 100, and completion is counted once
            // rather than twice.
            GameSignal.Instance.ProcessBarAdd(60);
            GameSignal.Instance.ProcessBarAdd(60);
            // 450 frames are 15 s of game time, long enough for the fill to finish.
            Frames(450);
            Assert.Equal(100, bar.StatusValue);
            Assert.Equal("100/100", bar.label_Value.text);
            Assert.Equal(1, finished);
            Assert.Equal(completions + 1, SceneCountData.Instance.Get(GameSceneID.Spa));
            Assert.Equal(new[] { GameSceneID.Spa }, StarData.Instance.forceID);
            Assert.Equal(1, StarData.Instance.CurStar);
            Assert.Equal(1, log.Count("[Analytics] Spa_completed"));
            Assert.True(GameMainController.Instance.isPopupShowing);
            Assert.Empty(log.Exceptions);
        }

        // Saving after a completed scene resets both the live bar and the stored scene value to 0.
        Get<SceneProcessSaveSignal>().Dispatch();
        Assert.Equal(0, bar.StatusValue);
        Assert.Equal(0, GameData.Instance.GetSceneProcessData(GameSceneID.Spa).SceneValue);
        // Empties the star data again after the test.
        StarData.Instance.Clear();
    }

    [Fact]
    public void HalfFilledBarIsSavedAndResumedOnTheNextVisit()
    {
        SceneKit.Enter(GameSceneID.HairSalon, GameSceneID.Map);
        // A camera tagged UICamera exists in this test, unlike the previous one.
        GameObject camera = new GameObject("UICamera");
        camera.tag = "UICamera";
        camera.AddComponent<Camera>();
        GameProcessBarManager bar = Bar();
        GameSignal.Instance.ProcessBarAdd(30);
        Frames(450);
        Assert.Equal(30, bar.StatusValue);

        Get<SceneProcessSaveSignal>().Dispatch();
        // Destroy takes effect at the end of the frame, so one frame runs before the new bar is
        // built.
        UnityEngine.Object.Destroy(bar.gameObject);
        Frames(1);
        GameProcessBarManager resumed = Bar();
        // The new bar starts from the saved 30, and the next 450 frames show that this value is
        // not added a second time.
        Assert.Equal(30, resumed.StatusValue);
        Frames(450);
        Assert.Equal(30, resumed.StatusValue);
    }

    [Fact]
    public void AFingerDownOnTheFallenStarsSendsThemToTheBar()
    {
        SceneKit.Enter(GameSceneID.HairSalon, GameSceneID.Map);
        Camera camera = new GameObject("UICamera").AddComponent<Camera>();
        camera.gameObject.tag = "UICamera";
        // The camera sits 100 units behind the origin and looks along +z, so rays from screen
        // points travel toward the stars.
        camera.transform.position = new Vector3(0, 0, -100);
        GameProcessBarManager bar = Bar();
        // Gives the star inside the prefab a collider of radius 20, so a ray cast from a touch can
        // hit each copy spawned from it.
        Resources.Load<GameObject>("processbar_movestar").transform.Find("star").gameObject.AddComponent<SphereCollider>().radius = 20;
        GameSignal.Instance.ProcessBarAdd(30);
        Frames(60);

        foreach (GameMoveStar star in UnityEngine.Object.FindObjectsOfType<GameMoveStar>())
        {
            // Converts each star's world position into a screen point and plays a finger-down
            // there.
            FingerGestures.PlayDown(camera.WorldToScreenPoint(star.transform.position));
        }
        Frames(60);
        // After 2 s the stars have reached the bar, and its value stays at the 30 that was added.
        Assert.Equal(30, bar.StatusValue);
    }

    [Fact]
    public void StoryTalkShowsEveryLineInOrderAndFinishesOnce()
    {
        SceneKit.TalkPrefabs("left_002", "right_001");
        TalkGuideControl talk = TalkGuideControl.Create();
        CCButton next = talk.transform.Find("Next").GetComponent<CCButton>();
        int finished = 0;
        List<string> shown = new List<string>();

        using (LogTap log = new LogTap())
        {
            talk.PlayTalk(StoryData.guide_map_story_001, () => finished++);
            // Each round runs 1 s of frames, then clicks Next. The loop ends once the talk object
            // has been destroyed, which Unity's == reports as null, or after 30 rounds.
            for (int i = 0; i < 30 && talk != null; i++)
            {
                Frames(30);
                foreach (Text text in talk == null ? new Text[0] : talk.GetComponentsInChildren<Text>())
                {
                    // Keeps only the first appearance of each non-empty text, in the order it was
                    // first seen.
                    if (text.text.Length > 0 && !shown.Contains(text.text))
                    {
                        shown.Add(text.text);
                    }
                }
                if (talk != null)
                {
                    SceneKit.Click(next);
                }
            }
            Assert.Empty(log.Exceptions);
        }

        string[] lines = { "story_key_01", "story_key_02", "story_key_03", "story_key_04", "story_key_05" };
        // The lines shown must match the five localized story keys in order, with none missing and
        // none extra.
        Assert.Equal(Array.ConvertAll(lines, GameLocalization.Get), shown.ToArray());
        Assert.Equal(1, finished);
        Assert.True(talk == null);
    }

    /// <summary>
    /// Builds the age-gate popup prefab and the cover page by hand. The popup's references, its
    /// buttons (up arrow and OK) and an item prefab with a Text child are wired in. The cover page
    /// gets a start button, a camera control with a 2 s "camera_move" clip, and a camera tagged
    /// MainCamera. Two frames then run after activation.
    /// </summary>
    private static GameCoverPageManager CoverPage()
    {
        GameObject popup = SceneKit.Prefab("GameAgeGatePopup");
        GameAgeGateManagerView gate = popup.AddComponent<GameAgeGateManagerView>();
        gate.minAge = 1;
        gate.popupkey = "GameAgeGatePopup";
        gate.scrollRect = SceneKit.Child(popup, "Scroll");
        gate.dragRolerTrans = SceneKit.Child(popup, "Roller").transform;
        gate.disableOkButton = SceneKit.Child(popup, "OkDisabled");
        gate.imageBgUI = SceneKit.Child<GameAgeGateDragView>(popup, "Background").gameObject;
        SceneKit.Child<CCButton>(popup, "Up").ButtonID = GameButtonID.AgeArrowUp;
        SceneKit.Child<CCButton>(popup, "Ok").ButtonID = GameButtonID.AgeGateOK;
        gate.itemPrefab = SceneKit.Prefab("age_item");
        gate.itemPrefab.AddComponent<RectTransform>();
        gate.itemPrefab.AddComponent<GameAgeGateDragView>();
        SceneKit.Child<Text>(gate.itemPrefab, "Text");

        GameCoverPageManager cover = SceneKit.Asleep<GameCoverPageManager>(null, "CoverPage");
        GameObject root = cover.gameObject;
        GameObject start = SceneKit.Child(root, "Start");
        start.AddComponent<SceneNextButton>();
        SceneKit.Set(cover, "m_StartBtnAnim", start.AddComponent<Animation>());
        CameraFlowerControl camera = SceneKit.Child<CameraFlowerControl>(root, "CharacterCamera");
        camera.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "camera_move", length = 2f };
        SceneKit.Set(camera, "m_MoveTrans", SceneKit.Child(root, "CameraMove").transform);
        SceneKit.Set(camera, "m_LookTrans", SceneKit.Child(root, "CameraLook").transform);
        SceneKit.Set(cover, "m_CameraCtrl", camera);
        GameObject mainCamera = SceneKit.Child(root, "Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        root.SetActive(true);
        Frames(2);
        return cover;
    }

    private static GameAgeGateManagerView AgeGate()
    {
        // Returns null once the popup has closed.
        return UnityEngine.Object.FindObjectOfType<GameAgeGateManagerView>();
    }

    [Fact]
    public void CoverPageAsksTheAgeOnceAndKeepsIt()
    {
        SceneKit.Enter(GameSceneID.CoverPage, GameSceneID.LogoBack);
        using (LogTap log = new LogTap())
        {
            CoverPage();
            Frames(20);
            GameAgeGateManagerView gate = AgeGate();
            Assert.NotNull(gate);
            // OK starts disabled until an age is chosen.
            Assert.True(gate.disableOkButton.activeSelf);

            SceneKit.Click(gate, GameButtonID.AgeArrowUp);
            Frames(30);
            // After one click on the up arrow the age reads 26 and OK is enabled.
            Assert.Equal(26, gate.curAge);
            Assert.False(gate.disableOkButton.activeSelf);
            SceneKit.Click(gate, GameButtonID.AgeGateOK);
            Frames(30);

            Assert.Null(AgeGate());
            Assert.Equal(26, Get<GameRecordStateModel>().GetInt("GameAgeKey"));
            // The audience's birth year is the current year minus the chosen age.
            Assert.Equal(DateTime.Now.Year - 26, ((PsdkAudience)TabTale.Plugins.PSDK.PSDKMgr.Instance.GetAudience()).BirthYear);
            Assert.Equal(1, log.Count("[Analytics] Age_more_than_13"));
            Assert.Empty(log.Exceptions);
        }

        // Restart keeps the same data folder, so the stored age survives, while characters must be
        // registered again after the world reset.
        Restart();
        SceneKit.RegisterCharacters();
        SceneKit.Enter(GameSceneID.CoverPage, GameSceneID.LogoBack);
        CoverPage();
        Frames(20);
        // With an age already stored, the cover page shows no gate.
        Assert.Null(AgeGate());
        Assert.Equal(26, Get<GameRecordStateModel>().GetInt("GameAgeKey"));
    }

    [Fact]
    public void ASavedStateComesBackWithItsParentAndScaleAfterAMoveUnderAScaledParent()
    {
        Transform home = new GameObject("home").transform;
        Transform big = new GameObject("big").transform;
        big.localScale = Vector3.one * 2f;
        Transform target = new GameObject("target").transform;
        target.parent = home;
        target.localScale = Vector3.one * 0.5f;
        GameObjectState state = new GameObjectState();
        state.Save(target);

        // Moving the target under a parent scaled by 2 changes its relation to the world after the
        // save.
        target.parent = big;
        state.Load();

        // Load puts back the original parent and the local scale of 0.5, not values shifted by the
        // move.
        Assert.Same(home, target.parent);
        Assert.Equal(Vector3.one * 0.5f, target.localScale);
    }
}
