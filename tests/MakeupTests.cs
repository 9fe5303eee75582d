using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the beauty scenes (makeup, spa, salon) load and touch: the bride's prefabs (kept asleep on
/// an inactive shelf), cameras, lists, the progress bar, pointer drags, and the scene opened as the
/// transition opens it.
/// </summary>
internal static class BeautyKit
{
    private static GameObject s_Shelf;

    public static GameObject Prefab(string path)
    {
        if (s_Shelf == null)
        {
            s_Shelf = new GameObject("Resources");
            s_Shelf.SetActive(false);
        }
        GameObject go = Child(s_Shelf, path.Substring(path.LastIndexOf('/') + 1));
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

    private static FieldInfo Field(Type type, string field)
    {
        return type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, field);
    }

    public static void Set(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)Field(target.GetType(), field).GetValue(target);
    }

    public static void Paint(string path, Color color)
    {
        Texture2D tex = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        for (int i = 0; i < 64; i++)
        {
            tex.SetPixel(i % 8, i / 8, color);
        }
        Resources.RegisterPrefab(path, tex);
    }

    private static SkinnedMeshRenderer Mesh(GameObject parent, string name, int blendShapes = 0)
    {
        SkinnedMeshRenderer smr = Child<SkinnedMeshRenderer>(parent, name);
        smr.sharedMesh = new Mesh();
        for (int i = 0; i < blendShapes; i++)
        {
            smr.sharedMesh.AddBlendShapeFrame("shape" + i, 100f, null, null, null);
        }
        return smr;
    }

    public static void Bride()
    {
        GameObject girl = Prefab("girl_prefabs");
        girl.AddComponent<CCCharacterControl>();
        girl.AddComponent<Animator>();
        girl.AddComponent<CapsuleCollider>();
        GameObject bones = Child(girl, "Bip001");
        GameObject head = Child(bones, "Bip001 Head");
        CCCharacterBoneControl bone = bones.AddComponent<CCCharacterBoneControl>();
        Set(bone, "m_MainBone", bones);
        Set(bone, "m_Head", head);
        Set(bone, "m_HeadDecos", Enumerable.Range(1, 8).Select(i => Child(head, "deco" + i)).ToArray());

        GameObject bodyObj = Prefab("girl_body");
        CCCharacterBody body = bodyObj.AddComponent<CCCharacterBody>();
        body.m_bodyMeshRenderer = Mesh(bodyObj, "body");
        body.m_HeadMeshRenderer = Mesh(bodyObj, "head", 24);
        body.Head = body.m_HeadMeshRenderer.gameObject;
        body.m_EyeMeshRenderer = Mesh(bodyObj, "eye", 6);
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.m_EyelashMeshRenderer = Mesh(bodyObj, "eyelash", 6);
        body.EyeBlow = Mesh(bodyObj, "eyebrow").gameObject;
        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            Dress(item);
        }
        Paint("brush/brush", Color.white);
    }

    public static void Dress(CCDressItemData item)
    {
        Mesh(Prefab(item.GetDefaultPrefabsPath()), "mesh");
        Resources.RegisterPrefab(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
    }

    // Both cameras sit at the origin, looking at the bride.
    public static void Cameras(GameObject root)
    {
        Child<Camera>(root, "Main Camera").gameObject.tag = "MainCamera";
        Camera ui = Child<Camera>(root, "UICamera");
        ui.gameObject.tag = "UICamera";
        Child<Canvas>(ui.gameObject, "Canvas");
    }

    public static CCScrollControl Scroll(GameObject parent, string name)
    {
        GameObject list = Child(parent, name);
        list.AddComponent<RectTransform>();
        list.AddComponent<ScrollRect>();
        Child<RectTransform>(list, "grid").gameObject.AddComponent<GridLayoutGroup>();
        return list.AddComponent<CCScrollControl>();
    }

    public static T[] Buttons<T>(CCScrollControl scroll) where T : Component
    {
        return scroll.GridGroup.GetComponentsInChildren<T>();
    }

    public static PointerEventData Pointer(Vector2 position)
    {
        Input.mousePosition = position;
        return new PointerEventData(EventSystem.current) { position = position };
    }

    /// <summary>
    /// Presses the button, drags it sideways (out of its list) and on through the screen points, a
    /// frame each, and lets go.
    /// </summary>
    public static void Drag(CCDragButton button, params Vector2[] path)
    {
        Vector2 start = CCTool.GetUIToScreenPos(button.transform.position);
        button.OnPointerDown(Pointer(start));
        button.OnBeginDrag(Pointer(start));
        button.OnDrag(Pointer(start + new Vector2(-40, 0)));
        foreach (Vector2 point in path)
        {
            PlayerLoopDriver.Run(1, 1f / 30f);
            button.OnDrag(Pointer(point));
        }
        button.OnEndDrag(Pointer(path.Last()));
        button.OnPointerUp(Pointer(path.Last()));
        PlayerLoopDriver.Run(30, 1f / 30f);
    }

    public static void ProcessBar(GameObject root)
    {
        GameObject star = Child(Prefab("processbar_movestar"), "star");
        star.AddComponent<Animation>();
        Set(star.AddComponent<GameMoveStar>(), "m_DownParticle", Child<ParticleSystem>(star, "particle"));
        GameObject score = Prefab("JumpScore");
        Set(score.AddComponent<GameJumpScore>(), "m_Text", Child<Text>(score, "text"));

        GameProcessBarManager bar = Child<GameProcessBarManager>(root, "processbar");
        bar.label_Value = Child<Text>(bar.gameObject, "label");
        Set(bar, "slider", Child<Image>(bar.gameObject, "slider"));
        foreach (string part in new[] { "Effect_Complete", "Tittle_Star", "StarTempRoot", "ScoreRoot" })
        {
            Set(bar, part, Child(bar.gameObject, part));
        }
    }

    // The scene the transition started by Next goes to.
    public static GameSceneID Next(CCButton next)
    {
        GameObject prefab = Prefab("UI Scene Transition");
        SceneSwitchControl control = prefab.AddComponent<SceneSwitchControl>();
        foreach (string part in new[] { "m_LeftTrans", "m_RightTrans", "m_Logo" })
        {
            Set(control, part, Child(prefab, part).transform);
        }
        next.OnPointerClick(Pointer(Vector2.zero));
        return Get<GameSceneID>(GameMainController.sceneSwitchControl, "m_EnterSceneID");
    }

    /// <summary>
    /// Opens a scene as the transition does: its ID is set, its root (built inactive) wakes, and the
    /// end of loading is signalled. The party needs all stars again.
    /// </summary>
    public static void Open(GameSceneID id, GameObject root)
    {
        StarData.Instance.CurStar = 0;
        GameMainController.SceneStaus = SceneStatus.Play;
        CCDragButton.Clear();
        GameData.Instance.SetCurSceneID(GameSceneID.Map);
        GameData.Instance.SetCurSceneID(id);
        GameMainController.sceneSwitchControl = null;
        root.SetActive(true);
        PlayerLoopDriver.Run(2, 1f / 30f);
        ((strange.extensions.context.impl.CrossContext)strange.extensions.context.impl.Context.firstContext).injectionBinder.GetInstance<GameLoadLevelFinishedSignal>().Dispatch();
        PlayerLoopDriver.Run(30, 1f / 30f);
    }
}

public class MakeupTests : GameTest
{
    private static readonly Vector2 Face = new Vector2(512, 384);

    private MakeupSceneManager m_Scene;
    private MakeupUIControl m_UI;
    private readonly List<int> m_Stars = new List<int>();

    private void OpenScene()
    {
        BeautyKit.Bride();
        BeautyKit.Paint("mask/lip_mask", Color.white);
        BeautyKit.Paint("textures/makeup/lipstick/lipstick_003", Color.red);
        GameObject category = BeautyKit.Prefab("makeup_category");
        MakeupCategoryButton categoryButton = category.AddComponent<MakeupCategoryButton>();
        BeautyKit.Set(categoryButton, "m_Icon", BeautyKit.Child<Image>(category, "icon"));
        BeautyKit.Set(categoryButton, "m_IconSelected", BeautyKit.Child<Image>(category, "icon_s"));
        BeautyKit.Set(categoryButton, "m_Bg", category.AddComponent<Image>());
        Tool<MakeupLipstickButton>("lipstick");
        BeautyKit.Set(Tool<MakeupEyeshadowButton>("eyeshadow"), "m_BgIcon", category.GetComponent<Image>());
        Tool<MakeupClearButton>("clear");
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        GameObject root = new GameObject("SceneManager");
        root.SetActive(false);
        BeautyKit.Cameras(root);
        m_Scene = root.AddComponent<MakeupSceneManager>();
        m_UI = root.AddComponent<MakeupUIControl>();
        SceneNextButton next = BeautyKit.Child<SceneNextButton>(root, "next");
        next.ButtonID = GameButtonID.Scene_Next;
        BeautyKit.Set(m_Scene, "m_NextButton", next);
        BeautyKit.Set(m_UI, "m_CategoryScroll", BeautyKit.Scroll(root, "categories"));
        BeautyKit.Set(m_UI, "m_ItemScroll", BeautyKit.Scroll(root, "items"));
        BeautyKit.Set(m_UI, "m_ClearControl", BeautyKit.Child<MakeupClearControl>(root, "clear"));
        BeautyKit.Set(m_UI, "m_GuideControl", BeautyKit.Child<MakeupGuideControl>(root, "guide"));
        BeautyKit.Set(m_UI, "m_TopTransform", root.transform);
        BeautyKit.Open(GameSceneID.MakeUp, root);
    }

    private static T Tool<T>(string name) where T : MakeupItemButton
    {
        GameObject prefab = BeautyKit.Prefab("button/makeup_item_" + name);
        T button = prefab.AddComponent<T>();
        GameObject move = BeautyKit.Child(prefab, "move");
        BeautyKit.Child<Image>(move, "icon");
        BeautyKit.Set(button, "m_MoveTrans", move.transform);
        foreach (string part in new[] { "m_PaintTrans", "m_StandbyAngle", "m_MoveAngle" })
        {
            FieldInfo field = typeof(T).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(button, BeautyKit.Child(move, part).transform);
            }
        }
        return button;
    }

    private CCScrollControl List(string field)
    {
        return BeautyKit.Get<CCScrollControl>(m_UI, field);
    }

    private MakeupItemButton[] ChooseLipstick()
    {
        BeautyKit.Buttons<MakeupCategoryButton>(List("m_CategoryScroll")).First(b => b.Data.type == MakeupCategoryType.Lipstick).OnPointerClick(null);
        Frames(30);
        return BeautyKit.Buttons<MakeupItemButton>(List("m_ItemScroll"));
    }

    private void PaintLipstick()
    {
        BeautyKit.Drag(ChooseLipstick()[2], Face);
    }

    private Color Detail(string texture, float u = 0.5f)
    {
        Texture2D tex = (Texture2D)Get<CCCharacterManager>().MainCharacter.Dress.body.m_HeadMeshRenderer.material.GetTexture(texture);
        return tex.GetPixel((int)(tex.width * u), tex.height / 2);
    }

    private Dictionary<MakeupCategoryType, int> Makeup()
    {
        return Get<CCCharacterManager>().MainCharacter.Dress.MakeupData.m_SaveDict;
    }

    private void PaintBySignals(MakeupCategoryType category, int index, float x = 512)
    {
        MakeupItemData item = Get<MakeupData>().GetCategoryData(category).GetItemData(index);
        Get<MakeupCategoryItemChangeSignal>().Dispatch(item);
        Get<MakeupPaintSignal>().Dispatch(new Vector2(x, 384));
        Get<MakeupPaintEndSignal>().Dispatch(item.key);
    }

    [Fact]
    public void ChoosingACategoryListsItsItemsThenTheClearTool()
    {
        OpenScene();
        MakeupItemButton[] items = ChooseLipstick();

        Assert.Equal(MakeupCategoryType.Lipstick, m_UI.m_SelectedCategoryButton.Data.type);
        Assert.Equal(Enumerable.Range(1, 12), items.Take(12).Select(b => b.Data.textureIndex));
        Assert.All(items, b => Assert.Equal(MakeupCategoryType.Lipstick, b.Data.belongCategoryData.type));
        Assert.IsType<MakeupClearButton>(items.Last());
    }

    [Fact]
    public void DraggingALipstickOverTheLipsPaintsThemRecordsItAndGivesStarsOnce()
    {
        OpenScene();
        PaintLipstick();

        Assert.Equal(Color.red, Detail("_DetailTex3"));
        Assert.Equal(3, Makeup()[MakeupCategoryType.Lipstick]);
        Assert.Equal(new[] { 25 }, m_Stars);
        Assert.Single(Get<GameRecordStateModel>().makeupAchievementsList);

        PaintLipstick();
        Assert.Equal(new[] { 25 }, m_Stars);
    }

    [Fact]
    public void ACheekColourTintsTheSharedBlushTexture()
    {
        BeautyKit.Paint("mask/cheek_mask", Color.white);
        BeautyKit.Paint("textures/makeup/cheek/cheek", Color.white);
        OpenScene();

        PaintBySignals(MakeupCategoryType.Cheek, 1);

        Assert.Equal((Color)new Color32(255, 186, 109, 255), Detail("_DetailTex1"));
        Assert.Equal(1, Makeup()[MakeupCategoryType.Cheek]);
    }

    [Fact]
    public void WipingTheLipsClearsTheLipstickButLeavesThePaintingOnItsOwnLayer()
    {
        BeautyKit.Paint("textures/makeup/painting/painting_001", Color.black);
        OpenScene();
        PaintLipstick();
        PaintBySignals(MakeupCategoryType.Painting, 1, 512 + 23);
        Assert.Equal(Color.black, Detail("_DetailTex3", 0.8f));
        BeautyKit.Child<SphereCollider>(m_Scene.gameObject, "mouth").gameObject.AddComponent<MakeupClearColliderTag>().ColliderTag = MakeupClearTag.Mouth;

        BeautyKit.Drag(ChooseLipstick().Last(), new Vector2(1000, 700), Face);

        Assert.Equal(0f, Detail("_DetailTex3").a);
        Assert.Equal(Color.black, Detail("_DetailTex3", 0.8f));
        Assert.Equal(new[] { MakeupCategoryType.Painting }, Makeup().Keys);
        Assert.DoesNotContain("Lipstick", Get<GameRecordStateModel>().GetString("dress_save"));
    }

    [Fact]
    public void PaintedMakeupIsSavedWithTheOutfitAndOnTheFaceAfterARestart()
    {
        OpenScene();
        PaintLipstick();

        PlayerLoopDriver.ResetWorld();
        strange.extensions.context.impl.Context.firstContext = null;
        FirstScene.Open();
        Frames(2);
        Assert.Equal(3, Get<CCCharacterManager>().GetCharacterData(GameCharacterID.Girl).m_MakeupData.m_SaveDict[MakeupCategoryType.Lipstick]);
        OpenScene();
        Assert.Equal(Color.red, Detail("_DetailTex3"));
    }

    [Theory]
    [InlineData(0, GameSceneID.HairSalon)]
    [InlineData(99, GameSceneID.PartyEntrance)]
    public void NextShowsOnceTheBarIsFullAndLeadsToTheSalonOrWithAllStarsToTheParty(int stars, GameSceneID expected)
    {
        OpenScene();
        StarData.Instance.CurStar = stars;
        SceneNextButton next = BeautyKit.Get<SceneNextButton>(m_Scene, "m_NextButton");
        Assert.False(next.gameObject.activeSelf);

        Get<ProcessBarFinishedSignal>().Dispatch();

        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(expected, BeautyKit.Next(next));
    }
}
