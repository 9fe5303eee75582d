using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the scenes' prefabs would give the flow tests: prefabs kept on an inactive shelf (so they
/// wake only when instantiated), the two characters, and the scene transition.
/// </summary>
internal static class FlowKit
{
    private static GameObject s_Shelf;

    public static GameObject Prefab(string path)
    {
        if (s_Shelf == null)
        {
            s_Shelf = new GameObject("Prefabs");
            s_Shelf.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(s_Shelf);
        }
        GameObject go = new GameObject(path);
        go.transform.SetParent(s_Shelf.transform);
        Resources.RegisterPrefab(path, go);
        return go;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static void Characters()
    {
        foreach (string path in new[] { "girl_prefabs", "boy_prefabs" })
        {
            GameObject character = Prefab(path);
            character.AddComponent<Animator>();
            character.AddComponent<CCCharacterControl>();
            CCCharacterBoneControl bone = Child<CCCharacterBoneControl>(character, "Bone");
            Set(bone, "m_MainBone", Child(bone.gameObject, "Bip001 Pelvis"));
        }
        CCCharacterBody body = Prefab("girl_body").AddComponent<CCCharacterBody>();
        body.m_bodyMeshRenderer = Mesh(body.gameObject, "Body");
        body.m_HeadMeshRenderer = Mesh(body.gameObject, "Head");
        body.m_EyeMeshRenderer = Mesh(body.gameObject, "Eye");
        body.m_EyelashMeshRenderer = Mesh(body.gameObject, "Eyelash");
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.EyeBlow = Mesh(body.gameObject, "EyeBlow").gameObject;
        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            Mesh(Prefab(item.GetDefaultPrefabsPath()), "Mesh");
            if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
            {
                Resources.RegisterPrefab(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
            }
        }
    }

    private static SkinnedMeshRenderer Mesh(GameObject parent, string name)
    {
        SkinnedMeshRenderer renderer = Child<SkinnedMeshRenderer>(parent, name);
        renderer.sharedMesh = new Mesh();
        return renderer;
    }

    public static void Transition()
    {
        GameObject prefab = Prefab("UI Scene Transition");
        SceneSwitchControl control = prefab.AddComponent<SceneSwitchControl>();
        Set(control, "m_LeftTrans", Child(prefab, "Left").transform);
        Set(control, "m_RightTrans", Child(prefab, "Right").transform);
        Set(control, "m_Logo", Child(prefab, "Logo").transform);
        Set(control, "m_Loading", Child(prefab, "Loading"));
    }

    /// <summary>The launch's first scene (entered from LogoBack), or a scene the transition loaded.</summary>
    public static void SetScene(GameSceneID id, bool firstOfLaunch)
    {
        GameData.Instance.SetCurSceneID(firstOfLaunch ? GameSceneID.LogoBack : GameSceneID.Map);
        GameData.Instance.SetCurSceneID(id);
        GameMainController.sceneSwitchControl = null;
        GameMainController.SceneStaus = SceneStatus.Play;
    }

    public static void Click(CCButton button)
    {
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}

public class SceneFlowTests : GameTest
{
    public SceneFlowTests()
    {
        GameData.Instance.CurGpType = GPType.Default;
        FlowKit.Characters();
        FlowKit.Transition();
    }

    private static CCSceneBase Scene(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        CCSceneBase scene = root.AddComponent<CCSceneBase>();
        root.SetActive(true);
        return scene;
    }

    [Theory]
    [InlineData(GameSceneID.CoverPage, "Cover", GameSceneID.Map, "Map")]
    [InlineData(GameSceneID.Map, "Map", GameSceneID.Dress_Girl, "DU")]
    public void EnterScenePassesThroughEmptyToTheTargetScene(GameSceneID from, string fromName, GameSceneID to, string toName)
    {
        FlowKit.SetScene(from, true);
        CCSceneBase current = Scene(from.GetSceneName());
        Frames(2);
        int finished = 0;
        Get<GameLoadLevelFinishedSignal>().AddListener(() => finished++);
        List<string> scenes = new List<string>();

        using (LogTap log = new LogTap())
        {
            GameMainController.EnterScene(to);
            GameMainController.EnterScene(GameSceneID.Spa);
            for (int i = 0; i < 120 && finished == 0; i++)
            {
                Frames(1);
                if (i == 0)
                {
                    Assert.Equal(SceneStatus.Ready, GameMainController.SceneStaus);
                }
                string active = SceneManager.GetActiveScene().name;
                if (scenes.Count == 0 || scenes[scenes.Count - 1] != active)
                {
                    scenes.Add(active);
                    if (active == to.GetSceneName())
                    {
                        Scene(active);
                    }
                }
            }
            Frames(3);

            Assert.Equal(new[] { "Empty", to.GetSceneName() }, scenes.ToArray());
            Assert.Equal(1, finished);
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

    private static GameProcessBarManager Bar()
    {
        GameObject star = FlowKit.Child(FlowKit.Prefab("processbar_movestar"), "Star");
        star.AddComponent<Animation>();
        FlowKit.Set(star.AddComponent<GameMoveStar>(), "m_DownParticle", star.AddComponent<ParticleSystem>());
        FlowKit.Prefab("Particle_Star_ProcessBar");
        GameObject score = FlowKit.Prefab("JumpScore");
        FlowKit.Set(score.AddComponent<GameJumpScore>(), "m_Text", FlowKit.Child<Text>(score, "Text"));

        GameObject root = new GameObject("ProcessBar");
        root.SetActive(false);
        GameProcessBarManager bar = root.AddComponent<GameProcessBarManager>();
        bar.label_Value = FlowKit.Child<Text>(root, "Value");
        FlowKit.Set(bar, "Effect_Complete", FlowKit.Child(root, "Complete"));
        FlowKit.Set(bar, "Tittle_Star", FlowKit.Child(root, "TitleStar"));
        FlowKit.Set(bar, "slider", FlowKit.Child<Image>(root, "Slider"));
        FlowKit.Set(bar, "StarTempRoot", FlowKit.Child(root, "Stars"));
        FlowKit.Set(bar, "ScoreRoot", FlowKit.Child(root, "Score"));
        root.SetActive(true);
        Frames(2);
        return bar;
    }

    [Fact]
    public void StarsFillTheBarAndCompleteTheSceneOnce()
    {
        FlowKit.SetScene(GameSceneID.Spa, false);
        StarData.Instance.Clear();
        FlowKit.Prefab("FinishStarProfab");
        int completions = SceneCountData.Instance.Get(GameSceneID.Spa);
        GameProcessBarManager bar = Bar();
        int finished = 0;
        Get<ProcessBarFinishedSignal>().AddListener(() => finished++);

        using (LogTap log = new LogTap())
        {
            GameSignal.Instance.ProcessBarAdd(60);
            GameSignal.Instance.ProcessBarAdd(60);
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

        Get<SceneProcessSaveSignal>().Dispatch();
        Assert.Equal(0, bar.StatusValue);
        Assert.Equal(0, GameData.Instance.GetSceneProcessData(GameSceneID.Spa).SceneValue);
        StarData.Instance.Clear();
    }

    [Fact]
    public void HalfFilledBarIsSavedAndResumedOnTheNextVisit()
    {
        FlowKit.SetScene(GameSceneID.HairSalon, false);
        GameObject camera = new GameObject("UICamera");
        camera.tag = "UICamera";
        camera.AddComponent<Camera>();
        GameProcessBarManager bar = Bar();
        GameSignal.Instance.ProcessBarAdd(30);
        Frames(450);
        Assert.Equal(30, bar.StatusValue);

        Get<SceneProcessSaveSignal>().Dispatch();
        UnityEngine.Object.Destroy(bar.gameObject);
        Frames(1);
        Assert.Equal(30, Bar().StatusValue);
    }

    private static void TalkPrefabs()
    {
        GameObject guide = FlowKit.Prefab("talk_guide");
        TalkGuideControl control = guide.AddComponent<TalkGuideControl>();
        FlowKit.Set(control, "m_NextButton", FlowKit.Child<CCButton>(guide, "Next").gameObject);
        FlowKit.Set(control, "m_LeftRoot", FlowKit.Child(guide, "Left").transform);
        FlowKit.Set(control, "m_rightRoot", FlowKit.Child(guide, "Right").transform);
        foreach (string path in new[] { "talk_left_002", "talk_right_001" })
        {
            GameObject prefab = FlowKit.Prefab(path);
            TalkGuideItem item = prefab.AddComponent<TalkGuideItem>();
            GameObject bubble = FlowKit.Child(prefab, "Talk");
            bubble.AddComponent<RectTransform>();
            GameObject text = FlowKit.Child(bubble, "Text");
            text.AddComponent<RectTransform>();
            FlowKit.Set(item, "m_Talk", bubble);
            FlowKit.Set(item, "m_TextMsg", text.AddComponent<Text>());
            FlowKit.Set(item, "m_GuideRoot", FlowKit.Child(prefab, "Guide"));
            FlowKit.Set(item, "m_Direction", path.Contains("left") ? TalkDirection.Left : TalkDirection.Right);
        }
    }

    [Fact]
    public void StoryTalkShowsEveryLineInOrderAndFinishesOnce()
    {
        TalkPrefabs();
        TalkGuideControl talk = TalkGuideControl.Create();
        CCButton next = talk.transform.Find("Next").GetComponent<CCButton>();
        int finished = 0;
        List<string> shown = new List<string>();

        using (LogTap log = new LogTap())
        {
            talk.PlayTalk(StoryData.guide_map_story_001, () => finished++);
            for (int i = 0; i < 30 && talk != null; i++)
            {
                Frames(30);
                foreach (Text text in talk == null ? new Text[0] : talk.GetComponentsInChildren<Text>())
                {
                    if (text.text.Length > 0 && !shown.Contains(text.text))
                    {
                        shown.Add(text.text);
                    }
                }
                if (talk != null)
                {
                    FlowKit.Click(next);
                }
            }
            Assert.Empty(log.Exceptions);
        }

        string[] lines = { "story_key_01", "story_key_02", "story_key_03", "story_key_04", "story_key_05" };
        Assert.Equal(Array.ConvertAll(lines, GameLocalization.Get), shown.ToArray());
        Assert.Equal(1, finished);
        Assert.True(talk == null);
    }

    private static GameCoverPageManager CoverPage()
    {
        GameObject popup = FlowKit.Prefab("GameAgeGatePopup");
        GameAgeGateManagerView gate = popup.AddComponent<GameAgeGateManagerView>();
        gate.minAge = 1;
        gate.popupkey = "GameAgeGatePopup";
        gate.scrollRect = FlowKit.Child(popup, "Scroll");
        gate.dragRolerTrans = FlowKit.Child(popup, "Roller").transform;
        gate.disableOkButton = FlowKit.Child(popup, "OkDisabled");
        gate.imageBgUI = FlowKit.Child<GameAgeGateDragView>(popup, "Background").gameObject;
        FlowKit.Child<CCButton>(popup, "Up").ButtonID = GameButtonID.AgeArrowUp;
        FlowKit.Child<CCButton>(popup, "Ok").ButtonID = GameButtonID.AgeGateOK;
        gate.itemPrefab = FlowKit.Prefab("age_item");
        gate.itemPrefab.AddComponent<RectTransform>();
        gate.itemPrefab.AddComponent<GameAgeGateDragView>();
        FlowKit.Child<Text>(gate.itemPrefab, "Text");
        new GameObject("DialogCanvas Camera").AddComponent<Camera>();

        GameObject root = new GameObject("CoverPage");
        root.SetActive(false);
        GameCoverPageManager cover = root.AddComponent<GameCoverPageManager>();
        GameObject start = FlowKit.Child(root, "Start");
        start.AddComponent<SceneNextButton>();
        FlowKit.Set(cover, "m_StartBtnAnim", start.AddComponent<Animation>());
        CameraFlowerControl camera = FlowKit.Child<CameraFlowerControl>(root, "CharacterCamera");
        camera.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "camera_move", length = 2f };
        FlowKit.Set(camera, "m_MoveTrans", FlowKit.Child(root, "CameraMove").transform);
        FlowKit.Set(camera, "m_LookTrans", FlowKit.Child(root, "CameraLook").transform);
        FlowKit.Set(cover, "m_CameraCtrl", camera);
        GameObject mainCamera = FlowKit.Child(root, "Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        root.SetActive(true);
        Frames(2);
        return cover;
    }

    private static GameAgeGateManagerView AgeGate()
    {
        return UnityEngine.Object.FindObjectOfType<GameAgeGateManagerView>();
    }

    [Fact]
    public void CoverPageAsksTheAgeOnceAndKeepsIt()
    {
        FlowKit.SetScene(GameSceneID.CoverPage, true);
        using (LogTap log = new LogTap())
        {
            CoverPage();
            Frames(20);
            GameAgeGateManagerView gate = AgeGate();
            Assert.NotNull(gate);
            Assert.True(gate.disableOkButton.activeSelf);

            FlowKit.Click(Array.Find(gate.GetComponentsInChildren<CCButton>(), b => b.ButtonID == GameButtonID.AgeArrowUp));
            Frames(30);
            Assert.Equal(26, gate.curAge);
            Assert.False(gate.disableOkButton.activeSelf);
            FlowKit.Click(Array.Find(gate.GetComponentsInChildren<CCButton>(), b => b.ButtonID == GameButtonID.AgeGateOK));
            Frames(30);

            Assert.Null(AgeGate());
            Assert.Equal(26, Get<GameRecordStateModel>().GetInt("GameAgeKey"));
            Assert.Equal(DateTime.Now.Year - 26, ((PsdkAudience)TabTale.Plugins.PSDK.PSDKMgr.Instance.GetAudience()).BirthYear);
            Assert.Equal(1, log.Count("[Analytics] Age_more_than_13"));
            Assert.Empty(log.Exceptions);
        }

        PlayerLoopDriver.ResetWorld();
        Context.firstContext = null;
        FirstScene.Open();
        Frames(2);
        FlowKit.Characters();
        FlowKit.SetScene(GameSceneID.CoverPage, true);
        CoverPage();
        Frames(20);
        Assert.Null(AgeGate());
        Assert.Equal(26, Get<GameRecordStateModel>().GetInt("GameAgeKey"));
    }
}
