using System;
using System.IO;
using System.Linq;
using System.Reflection;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the map, the ranking, the videos and the party load, built in code: prefabs registered at
/// their Resources paths, serialized fields set as scene loading would, and the game's
/// process-wide data started afresh for each test's fresh data folder.
/// </summary>
internal static class DanceKit
{
    private static GameObject s_Holder;

    public static void FreshData()
    {
        foreach (Type type in new[] { typeof(PartyData), typeof(VideoData), typeof(DailySceneLockData), typeof(StarData) })
        {
            type.GetField("_this", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        RankTableData.UserLastIndex = -1;
        RankPopControl.ShowEnable = false;
    }

    private static FieldInfo Field(object target, string field)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }
        return info;
    }

    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    /// <summary>A child named after each field, of the field's type, set into the field.</summary>
    public static void Parts(object owner, GameObject parent, params string[] fields)
    {
        foreach (string field in fields)
        {
            FieldInfo info = Field(owner, field);
            GameObject child = Child(parent, field);
            object part = info.FieldType == typeof(GameObject) ? child : info.FieldType == typeof(Transform) ? (object)child.transform
                : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(info.FieldType).Invoke(child, null);
            info.SetValue(owner, part);
        }
    }

    public static GameObject Prefab(string path)
    {
        if (s_Holder == null)
        {
            s_Holder = new GameObject("Prefabs");
            s_Holder.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(s_Holder);
        }
        GameObject prefab = Child(s_Holder, path);
        Resources.RegisterPrefab(path, prefab);
        return prefab;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent == null ? null : parent.transform);
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A component on a new child left inactive, so it wakes when the scene turns it on.</summary>
    public static T Asleep<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = Child(parent, name);
        child.SetActive(false);
        return child.AddComponent<T>();
    }

    public static T Button<T>(GameObject parent, GameButtonID id, string name = null) where T : CCButton
    {
        T button = Child<Image>(parent, name ?? id.ToString()).gameObject.AddComponent<T>();
        button.ButtonID = id;
        return button;
    }

    public static void Click(IPointerClickHandler button)
    {
        button.OnPointerClick(new PointerEventData(null));
    }

    public static void Seconds(float seconds)
    {
        PlayerLoopDriver.Run((int)(seconds * 10), 0.1f);
    }

    /// <summary>The product bought: the store's record, then the billing's success signal.</summary>
    public static void Buy(GameProductID product)
    {
        StoreData.Instance.m_Inventory.SetQuantity(StoreData.Instance.GetProductKey(product), 1);
        ((CrossContext)Context.firstContext).injectionBinder.GetInstance<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult(IAPResult.Success));
    }

    /// <summary>The couple and the crew (character, skeleton, the bride's body and hair), dancing.</summary>
    public static void RegisterCharacters()
    {
        foreach (string path in new[] { "girl_prefabs", "boy_prefabs" })
        {
            GameObject character = Prefab(path);
            character.AddComponent<Animator>();
            character.AddComponent<CCCharacterControl>();
            character.AddComponent<DanceControllerStandIn>();
            CCCharacterBoneControl bone = Child<CCCharacterBoneControl>(character, "Bone");
            GameObject pelvis = Child(bone.gameObject, "Bip001 Pelvis");
            Child(Child(Child(Child(pelvis, "Bip001 Spine"), "Bip001 Spine1"), "Bip001 Spine2"), "Bip001 Neck");
            Set(bone, "m_MainBone", pelvis);
        }
        CCCharacterBody body = Prefab("girl_body").AddComponent<CCCharacterBody>();
        body.m_bodyMeshRenderer = Mesh(body.gameObject, "Body");
        body.m_HeadMeshRenderer = Mesh(body.gameObject, "Head");
        body.m_EyeMeshRenderer = Mesh(body.gameObject, "Eye");
        body.m_EyelashMeshRenderer = Mesh(body.gameObject, "Eyelash");
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.EyeBlow = Mesh(body.gameObject, "EyeBlow").gameObject;
        body.m_ShotHeadPosition = Child(body.gameObject, "HeadShot").transform;
        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
            {
                Mesh(Prefab(item.GetDefaultPrefabsPath()), "Hair");
                Resources.RegisterPrefab(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
            }
        }
    }

    public static SkinnedMeshRenderer Mesh(GameObject parent, string name)
    {
        SkinnedMeshRenderer renderer = Child<SkinnedMeshRenderer>(parent, name);
        renderer.sharedMesh = new Mesh();
        return renderer;
    }

    /// <summary>The replay popup, with what a replay loads: its camera, camera rig and stage lights.</summary>
    public static ShowRecordVideoManager VideoPlayer()
    {
        RegisterCharacters();
        Child<Camera>(Prefab("Show/ShowRecordCamera"), "Camera");
        GameObject rig = Child<Animator>(Prefab("Show/cameraAnim"), "Rig").gameObject;
        Child(rig, "Camera001");
        Child(rig, "Camera001.Target");
        for (int i = 1; i <= PartyCategory.Light.GetCount(); i++)
        {
            Prefab(PartyCategory.Light.GetItemScenePrefabsName(i));
        }
        GameObject root = new GameObject("Video");
        root.SetActive(false);
        ShowRecordVideoManager video = root.AddComponent<ShowRecordVideoManager>();
        Parts(video, root, "hideTargetParent", "transitionParent", "showTargetParent", "grayBg", "startPlayButton", "replayButton", "grayBgImage", "topShieldBg",
            "votingTip", "bottomLeftAnchor", "videoUIParent", "VotePanel", "storeUIParent", "randomNameTxt", "timeText", "progressFillBar", "progressFillBarBg", "videoImage");
        Child(video.storeUIParent, "RightPoint");
        video.videoRenderTexture = new RenderTexture(512, 384, 24, RenderTextureFormat.ARGB32);
        CCButton[] stars = new CCButton[3];
        video.votingStars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Button<CCButton>(root, GameButtonID.None, "VotingStar" + i);
            video.votingStars[i] = stars[i].gameObject;
            Child(stars[i].gameObject, "Lit");
        }
        Set(video, "StarButtons", stars);
        root.SetActive(true);
        return video;
    }

    /// <summary>Opens a scene as the transition does: its ID is set, its root wakes, loading ends.</summary>
    public static void Open(GameSceneID id, GameObject root)
    {
        GameData.Instance.SetCurSceneID(id == GameSceneID.Map ? GameSceneID.CoverPage : GameSceneID.Map);
        GameData.Instance.SetCurSceneID(id);
        GameMainController.sceneSwitchControl = null;
        root.SetActive(true);
        PlayerLoopDriver.Run(2, 1f / 30f);
        ((CrossContext)Context.firstContext).injectionBinder.GetInstance<GameLoadLevelFinishedSignal>().Dispatch();
    }
}

/// <summary>
/// Stands in for the dancers' animator controller, an asset that does not exist here: each move
/// ("Blend Tree") plays 5.5 s (the party records 55 ticks a move), then the dancer rests a frame
/// before the next one. The stand-in animator counts a state's time in seconds.
/// </summary>
public class DanceControllerStandIn : MonoBehaviour
{
    void Update()
    {
        Animator animator = GetComponent<Animator>();
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        if (!state.IsName("Blend Tree"))
        {
            animator.Play("Blend Tree", 0, 0f);
        }
        else if (state.normalizedTime >= 5.5f)
        {
            animator.Play("Idle", 0, 0f);
        }
    }
}

public class MapTests : GameTest
{
    private GameObject m_Root;

    public MapTests()
    {
        DanceKit.FreshData();
    }

    private void OpenMap()
    {
        DanceKit.RegisterCharacters();
        DanceKit.Prefab("CharacterSnapshotPrefab").AddComponent<Camera>();
        GameObject transition = DanceKit.Prefab("UI Scene Transition");
        DanceKit.Parts(transition.AddComponent<SceneSwitchControl>(), transition, "m_LeftTrans", "m_RightTrans", "m_Logo", "m_Loading");
        TalkGuideControl talk = DanceKit.Prefab("talk_guide").AddComponent<TalkGuideControl>();
        DanceKit.Parts(talk, talk.gameObject, "m_LeftRoot", "m_rightRoot");
        DanceKit.Set(talk, "m_NextButton", DanceKit.Button<CCButton>(talk.gameObject, GameButtonID.None).gameObject);
        foreach (string bubble in new[] { "left_001", "left_002", "left_002_02", "left_003", "left_004", "right_001", "right_002", "right_002_02", "right_003" })
        {
            TalkGuideItem item = DanceKit.Prefab("talk_" + bubble).AddComponent<TalkGuideItem>();
            DanceKit.Parts(item, item.gameObject, "m_TextMsg");
            DanceKit.Set(item, "m_Talk", DanceKit.Child<Image>(item.gameObject, "Talk").gameObject);
            DanceKit.Set(item, "m_Direction", bubble.StartsWith("left") ? TalkDirection.Left : TalkDirection.Right);
        }

        m_Root = new GameObject("Map");
        m_Root.SetActive(false);
        MapSceneManager map = m_Root.AddComponent<MapSceneManager>();
        DanceKit.Parts(map, m_Root, "m_MapParent", "m_MoreApp", "m_TopLeft", "m_TopRight", "m_BottomLeft", "m_GuideCircle", "m_FaceGuidePos", "m_FaceButton",
            "m_TopCanvas", "StoreButton", "forParentButton", "m_FaceMorphIcon", "m_RankText", "Fans");
        DanceKit.Set(map, "m_FirstProcessMask", DanceKit.Child<Image>(m_Root, "Mask").gameObject);
        DanceKit.Child(m_Root, "Canvas").tag = "Canvas_UI";
        GameObject parent = m_Root.transform.Find("m_MapParent").gameObject;
        MapMoveTool move = parent.AddComponent<MapMoveTool>();
        DanceKit.Parts(move, parent, "ViewTopleft", "ImageTopleft", "MaxTopleft", "m_NailGuidePos");
        move.ImageTopleft.localPosition = new Vector3(-200, 0, 0);
        move.MaxTopleft.localPosition = new Vector3(-300, 0, 0);
        foreach (GameSceneID id in new[] { GameSceneID.Dress_Girl, GameSceneID.Spa, GameSceneID.MakeUp, GameSceneID.NailSalon, GameSceneID.PartyEntrance })
        {
            DanceKit.Set(DanceKit.Button<MapHouseButton>(parent, GameButtonID.None, id.ToString()), "m_SceneID", id);
        }
        MapStarManager stars = DanceKit.Child<MapStarManager>(parent, "Stars");
        DanceKit.Set(stars, "m_Stars", new[] { DanceKit.Child(stars.gameObject, "1"), DanceKit.Child(stars.gameObject, "2"), DanceKit.Child(stars.gameObject, "3") });
        DanceKit.Open(GameSceneID.Map, m_Root);
    }

    private Image House(GameSceneID id)
    {
        return m_Root.transform.Find("m_MapParent/" + id).GetComponent<Image>();
    }

    [Theory]
    [InlineData(0, 0, "intro")]
    [InlineData(0, 1, "guide_map_dressup")]
    [InlineData(0, 2, "guide_map_party")]
    [InlineData(1, 3, "guide_map_story_changename")]
    [InlineData(2, 4, "guide_map_story_002")]
    [InlineData(3, 5, "guide_map_story_003")]
    public void MapGuidesFollowTheirOrder(int parties, int guidesDone, string story)
    {
        string[] guides = { "firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party", "firstguide_map_face", "guide_map_story_002" };
        foreach (string guide in guides.Take(guidesDone))
        {
            Get<GameRecordStateModel>().SetGuideFinished(guide);
        }
        for (int i = 0; i < parties; i++)
        {
            PartyData.Instance.AddFinishedCount();
        }
        OpenMap();
        Frames(40);

        Assert.Same(StoryData.Instance.GetStory(story)[0], UnityEngine.Object.FindObjectOfType<TalkGuideItem>().ItemData);
    }

    [Fact]
    public void HouseOpensItsSceneAndLockedHousesAreGrey()
    {
        OpenMap();
        Frames(40);

        Assert.Equal((Color)new Color32(128, 128, 128, 255), House(GameSceneID.Spa).color);
        Assert.Equal((Color)new Color32(128, 128, 128, 255), House(GameSceneID.PartyEntrance).color);
        Assert.Equal(Color.white, House(GameSceneID.MakeUp).color);
        DanceKit.Click(House(GameSceneID.MakeUp).GetComponent<MapHouseButton>());
        Frames(60);
        Assert.Equal(GameSceneID.MakeUp, GameData.Instance.CurSceneID);
        Assert.Equal(GameSceneID.Map, GameData.Instance.lastSceneId);
    }

    [Fact]
    public void BrideHeadSnapshotIsSavedRoundAndShownOnTheFaceButton()
    {
        OpenMap();
        Frames(3);

        Texture2D head = new Texture2D(2, 2);
        head.LoadImage(File.ReadAllBytes(CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character)));
        Assert.Equal(300, head.width);
        Assert.Equal(0f, head.GetPixel(0, 0).a);
        Image icon = m_Root.transform.Find("m_FaceMorphIcon").GetComponent<Image>();
        Assert.True(icon.gameObject.activeSelf);
        Assert.NotNull(icon.sprite);
    }

    [Theory]
    [InlineData(GameSceneID.PartyEntrance, true, "00:59:59")]
    [InlineData(GameSceneID.PartyEntrance, false, "ended")]
    [InlineData(GameSceneID.MakeUp, true, "gone")]
    public void UnlockCountdownShowsTheTimeLeftOverALockedScene(GameSceneID scene, bool counting, string shown)
    {
        if (counting)
        {
            DailySceneLockData.Instance.SaveTime();
        }
        MapGiftCountTimeView view = DanceKit.Asleep<MapGiftCountTimeView>(null, "Countdown");
        DanceKit.Parts(view, view.gameObject, "m_CountTimeText");
        DanceKit.Set(view, "m_LockedSceneID", scene);
        Text text = view.transform.Find("m_CountTimeText").GetComponent<Text>();
        view.OnFinishTimeCountDown = () => text.text = "ended";
        view.gameObject.SetActive(true);
        Frames(2);

        Assert.Equal(shown, view == null ? "gone" : text.text);
    }
}
