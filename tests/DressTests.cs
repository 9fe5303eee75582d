using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TabTale.Zenmenia;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The bride as her prefabs would give her (character, body, the basic outfit), built under an
/// inactive shelf so they wake only when instantiated; and small builders for the scenes' UI.
/// </summary>
internal static class BrideKit
{
    private static GameObject s_Shelf;
    private static readonly List<string> s_Paths = new List<string>();

    public static GameObject Prefab(string path)
    {
        if (s_Shelf == null)
        {
            s_Shelf = new GameObject("Resources");
            s_Shelf.SetActive(false);
        }
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.transform.SetParent(s_Shelf.transform);
        return Asset(path, go);
    }

    public static T Asset<T>(string path, T asset) where T : Object
    {
        Resources.RegisterPrefab(path, asset);
        s_Paths.Add(path);
        return asset;
    }

    /// <summary>
    /// Drops what the tests registered, so no other test finds it.
    /// </summary>
    public static void Forget()
    {
        s_Paths.ForEach(path => Resources.RegisterPrefab(path, null));
        s_Paths.Clear();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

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

    public static SkinnedMeshRenderer Mesh(GameObject parent, string name, int blendShapes)
    {
        SkinnedMeshRenderer smr = Child<SkinnedMeshRenderer>(parent, name);
        smr.sharedMesh = new Mesh();
        for (int i = 0; i < blendShapes; i++)
        {
            smr.sharedMesh.AddBlendShapeFrame("shape" + i, 100f, null, null, null);
        }
        return smr;
    }

    public static Texture2D Texture(Color color, int size = 8)
    {
        Texture2D tex = new Texture2D(size, size, TextureFormat.RGBA32, false);
        for (int i = 0; i < size * size; i++)
        {
            tex.SetPixel(i % size, i / size, color);
        }
        tex.Apply();
        return tex;
    }

    public static void Item(CCDressItemData item)
    {
        Mesh(Prefab(item.GetDefaultPrefabsPath()), "mesh", 0);
        if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
        {
            Asset(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
        }
    }

    /// <summary>
    /// The bride's prefabs: her skeleton (returned), the body with head, eye, brow and lash meshes and
    /// the nail holder, and her basic outfit.
    /// </summary>
    public static GameObject Bride()
    {
        GameObject girl = Prefab("girl_prefabs");
        girl.AddComponent<CCCharacterControl>();
        girl.AddComponent<Animator>();
        CCCharacterBoneControl skeleton = Child<CCCharacterBoneControl>(girl, "Bip001");
        Set(skeleton, "m_MainBone", girl);

        GameObject bodyObj = Prefab("girl_body");
        CCCharacterBody body = bodyObj.AddComponent<CCCharacterBody>();
        body.m_bodyMeshRenderer = Mesh(bodyObj, "body", 0);
        body.Body = body.m_bodyMeshRenderer.gameObject;
        body.m_HeadMeshRenderer = Mesh(bodyObj, "head", 24);
        body.Head = body.m_HeadMeshRenderer.gameObject;
        body.m_EyeMeshRenderer = Mesh(bodyObj, "eye", 6);
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.Eyelash = Child(bodyObj, "eyelash");
        body.m_EyelashMeshRenderer = Mesh(body.Eyelash, "eyelash_mesh", 6);
        body.EyeBlow = Mesh(bodyObj, "eyebrow", 0).gameObject;
        Child<CCNailControl>(bodyObj, "nails").m_BrushTexture = Texture(Color.white);

        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            Item(item);
        }
        return skeleton.gameObject;
    }

    /// <summary>
    /// A scroll list as the scenes' prefabs have it: the ScrollRect and its grid.
    /// </summary>
    public static CCScrollControl Scroll(GameObject parent, string name)
    {
        GameObject list = Child(parent, name);
        list.AddComponent<RectTransform>();
        list.AddComponent<ScrollRect>();
        GameObject grid = Child(list, "grid");
        grid.AddComponent<RectTransform>();
        grid.AddComponent<GridLayoutGroup>();
        return list.AddComponent<CCScrollControl>();
    }

    /// <summary>
    /// The cameras and the UI canvas that every scene has.
    /// </summary>
    public static void Screen()
    {
        GameObject main = new GameObject("Main Camera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        GameObject ui = new GameObject("UI Camera");
        ui.tag = "UICamera";
        ui.AddComponent<Camera>();
        GameObject canvas = Child(ui, "Canvas");
        canvas.tag = "Canvas_UI";
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
    }

    /// <summary>
    /// The category and item lists of a scene's UI control.
    /// </summary>
    public static CCScrollControl[] Lists(Component ui)
    {
        CCScrollControl[] lists = { Scroll(ui.gameObject, "categories"), Scroll(ui.gameObject, "items") };
        Set(ui, "m_CategoryScroll", lists[0]);
        Set(ui, "m_ItemScroll", lists[1]);
        return lists;
    }

    /// <summary>
    /// A category tab prefab with its icons and background.
    /// </summary>
    public static void Tab<T>(string path) where T : Component
    {
        GameObject go = Prefab(path);
        T tab = go.AddComponent<T>();
        Set(tab, "m_Icon", Child<Image>(go, "icon"));
        Set(tab, "m_IconSelected", Child<Image>(go, "icon_s"));
        Set(tab, "m_Bg", go.AddComponent<Image>());
    }

    /// <summary>
    /// Opens the first tab that matches, unless it is already open, and waits for its items.
    /// </summary>
    public static void Open<T>(CCScrollControl tabs, Func<T, bool> match) where T : Component
    {
        T tab = Buttons<T>(tabs).First(match);
        if (!tab.transform.Find("icon_s").gameObject.activeSelf)
        {
            ((CCDragButton)(Component)tab).OnPointerClick(null);
            PlayerLoopDriver.Run(30, 1f / 30f);
        }
    }

    public static void Lock<T>(GameObject parent) where T : ButtonStateControl
    {
        T state = parent.AddComponent<T>();
        Set(state, "m_FreeObj", Child(parent, "free"));
        Set(state, "m_LockObj", Child(parent, "lock"));
    }

    public static List<T> Buttons<T>(CCScrollControl scroll) where T : Component => scroll.GridGroup.GetComponentsInChildren<T>().ToList();
}

public class DressTests : GameTest, IDisposable
{
    private readonly List<int> m_Stars = new List<int>();
    private CCScrollControl m_Categories;
    private CCScrollControl m_Items;
    private DressColorControl m_Palette;

    public DressTests()
    {
        GameMainController.SceneStaus = SceneStatus.Play;
        BrideKit.Bride();
        GameObject groom = BrideKit.Prefab("boy_prefabs");
        groom.AddComponent<CCCharacterControl>();
        BrideKit.Set(BrideKit.Child<CCCharacterBoneControl>(groom, "Bip001"), "m_MainBone", groom);
        foreach (CCDressItemData basic in DressData.GetBasicDressData(DressType.Boy))
        {
            BrideKit.Item(basic);
        }
        GameObject category = BrideKit.Prefab("dress_category");
        category.AddComponent<Image>();
        BrideKit.Set(category.AddComponent<DressCategoryButton>(), "m_icon", BrideKit.Child<Image>(category, "icon"));
        GameObject item = BrideKit.Prefab("dress_item");
        DressItemButton button = item.AddComponent<DressItemButton>();
        BrideKit.Set(button, "m_Selected", BrideKit.Child(item, "selected"));
        BrideKit.Set(button, "m_icon", BrideKit.Child<Image>(item, "icon"));
        BrideKit.Set(button, "root", BrideKit.Child(item, "hair_bg"));
        BrideKit.Set(button, "Duicon", BrideKit.Child(item, "duicon"));
        BrideKit.Child<Text>(item, "label");
        BrideKit.Prefab("character_rotate_arrow");
        BrideKit.Screen();
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);
    }

    /// <summary>
    /// The dress scene as its scene file holds it: the manager, the two lists and the palette.
    /// </summary>
    private void Open(DressType type)
    {
        GameObject scene = new GameObject("DressScene");
        scene.SetActive(false);
        DressSceneManager manager = scene.AddComponent<DressSceneManager>();
        BrideKit.Set(manager, "m_SceneType", type);
        BrideKit.Set(manager, "m_HomeButton", BrideKit.Child(scene, "home"));
        BrideKit.Set(manager, "m_NextSceneButton", BrideKit.Child<SceneNextButton>(scene, "next"));
        CCScrollControl[] lists = BrideKit.Lists(BrideKit.Child<DressUIControl>(scene, "ui"));
        m_Categories = lists[0];
        m_Items = lists[1];
        m_Palette = BrideKit.Child<DressColorControl>(scene, "palette");
        BrideKit.Set(m_Palette, "m_Collider", BrideKit.Child(m_Palette.gameObject, "collider"));
        for (int colour = 1; colour <= 4; colour++)
        {
            DressColorButton swatch = BrideKit.Child<Image>(m_Palette.gameObject, "colour" + colour).gameObject.AddComponent<DressColorButton>();
            BrideKit.Set(swatch, "colorIndex", colour);
            BrideKit.Set(swatch, "m_Selected", BrideKit.Child(swatch.gameObject, "selected"));
        }
        scene.SetActive(true);
        Frames(20);
    }

    void IDisposable.Dispose()
    {
        BrideKit.Forget();
        Dispose();
    }

    private static CCCharacterDress Wearer => Object.FindObjectOfType<CCCharacterControl>().Dress;

    private void Pick(CCDressItemData item)
    {
        BrideKit.Buttons<DressCategoryButton>(m_Categories).First(b => b.Category == item.category).OnPointerClick(null);
        Frames(20);
        BrideKit.Buttons<DressItemButton>(m_Items).First(b => b.ItemData == item).OnPointerClick(null);
    }

    [Theory]
    [InlineData(DressType.Girl, DressCategory.Top, GameCharacterID.Girl)]
    [InlineData(DressType.Boy, DressCategory.Tie, GameCharacterID.Boy)]
    public void PickedItemIsWornEarnsStarsAndIsLoadedBackFromTheRecords(DressType type, DressCategory category, GameCharacterID id)
    {
        Open(type);
        CCDressItemData item = new CCDressItemData(type, category, 5, 2);
        BrideKit.Item(item);
        Pick(item);

        Assert.True(Wearer.GetDressItem(category) == item);
        Assert.NotNull(Wearer.GetDressObject(category));
        Assert.Equal(new[] { 25 }, m_Stars);
        Assert.Contains(item.ToString(), Get<GameRecordStateModel>().GetString("dress_save"));

        PlayerLoopDriver.ResetWorld();
        strange.extensions.context.impl.Context.firstContext = null;
        FirstScene.Open();
        Frames(2);
        Assert.Contains(item, Get<CCCharacterManager>().GetDressData(id));
    }

    [Fact]
    public void PaletteRecoloursTheWornItemAndSavesTheColour()
    {
        Open(DressType.Girl);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 1);
        CCDressItemData recoloured = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 3);
        BrideKit.Item(top);
        Material red = new Material(Shader.Find("Standard"));
        red.color = Color.red;
        BrideKit.Asset(recoloured.GetMaterialPath(0), red);
        Pick(top);

        m_Palette.transform.Find("colour3").GetComponent<DressColorButton>().OnPointerClick(null);

        Assert.True(Wearer.GetDressItem(DressCategory.Top) == recoloured);
        Assert.Equal(Color.red, Wearer.GetDressObject(DressCategory.Top).GetComponentInChildren<SkinnedMeshRenderer>().material.color);
        Assert.Contains(recoloured.ToString(), Get<GameRecordStateModel>().GetString("dress_save"));
    }

    [Fact]
    public void PickingTheWornItemAgainPutsTheBasicOneBackWithoutMoreStars()
    {
        Open(DressType.Girl);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 2);
        BrideKit.Item(top);
        Pick(top);
        BrideKit.Buttons<DressItemButton>(m_Items).First(b => b.ItemData == top).OnPointerClick(null);

        Assert.True(Wearer.GetDressItem(DressCategory.Top) == DressData.GetBasicDressData(DressType.Girl)[2]);
        Assert.Equal(new[] { 25 }, m_Stars);
    }

    [Fact]
    public void DressTakesTheTopAndBottomSlotsUntilATopIsPicked()
    {
        Open(DressType.Girl);
        CCDressItemData dress = new CCDressItemData(DressType.Girl, DressCategory.Dress, 4, 1);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 2);
        BrideKit.Item(dress);
        BrideKit.Item(top);
        Pick(dress);
        Assert.Null(Wearer.GetDressObject(DressCategory.Top));
        Assert.Equal(0, Wearer.GetDressItem(DressCategory.Bottom).itemIndex);

        Pick(top);
        Assert.Null(Wearer.GetDressObject(DressCategory.Dress));
        Assert.True(Wearer.GetDressItem(DressCategory.Bottom) == DressData.GetBasicDressData(DressType.Girl)[3]);
    }
}
