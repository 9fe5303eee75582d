using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HairSalonTests : GameTest
{
    private static readonly Vector3 Pao1 = new Vector3(2, -2, 1);
    private static readonly Vector3 Pao2 = new Vector3(3, -2, 1);

    private HairSalonAllItemView m_Panel;
    private HairSalonUIControl m_Style;
    private SceneNextButton m_Next;
    private readonly List<int> m_Stars = new List<int>();

    private void OpenScene()
    {
        BeautyKit.Bride();
        for (int i = 1; i <= 8; i++)
        {
            foreach (DressCategory part in new[] { DressCategory.HairFront, DressCategory.HairBack })
            {
                BeautyKit.Dress(new CCDressItemData(DressType.Girl, part, i));
                BeautyKit.Prefab(string.Format("UI/bride/{1}/DUICON_bridge_{1}_{0:D3}_color_001", i, CCEnum.Get(part))).AddComponent<RectTransform>();
            }
            BeautyKit.Prefab(new CCDressItemData(DressType.Girl, DressCategory.HeadDress, i).GetPrefabsPath());
        }
        GameObject wig = BeautyKit.Prefab("hairforsalon");
        wig.AddComponent<Animation>();
        wig.AddComponent<HairMoveAnimationControl>();
        DefaultHairMatCtrl wigColour = wig.AddComponent<DefaultHairMatCtrl>();
        wigColour.mats = new Material[] { new ProceduralMaterial(Shader.Find("Standard")) };
        GameObject water = BeautyKit.Prefab("drop/moveDropWater");
        BeautyKit.Child<Animation>(water, "move").gameObject.AddComponent<HairMoveAnimationControl>();
        HairSalonDyeWaterHideControl drops = water.AddComponent<HairSalonDyeWaterHideControl>();
        for (int i = 16; i <= 25; i++)
        {
            BeautyKit.Set(drops, "s" + i, BeautyKit.Child<SkinnedMeshRenderer>(water, "s" + i));
        }
        GameObject category = BeautyKit.Prefab("hairsalon_category");
        BeautyKit.Set(category.AddComponent<HairSalonCategoryButton>(), "m_icon", category.AddComponent<Image>());
        GameObject item = BeautyKit.Prefab("hair_item");
        HairSalonItemButton itemButton = item.AddComponent<HairSalonItemButton>();
        BeautyKit.Set(itemButton, "m_Selected", BeautyKit.Child(item, "selected"));
        BeautyKit.Set(itemButton, "iconImage", BeautyKit.Child<Image>(item, "icon"));
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        GameObject root = new GameObject("HairSalon");
        root.SetActive(false);
        BeautyKit.Cameras(root);
        GameHairSalonScenceManager scene = root.AddComponent<GameHairSalonScenceManager>();
        m_Next = scene.nextBtn = BeautyKit.Child<SceneNextButton>(root, "next");
        m_Next.ButtonID = GameButtonID.Scene_Next;
        scene.m_MirCam = BeautyKit.Child<Camera>(root, "mirror");
        scene.m_MirCam.enabled = false;
        scene.m_MirImage = BeautyKit.Child<RawImage>(root, "mirror_image");
        m_Panel = scene.allItemView = BeautyKit.Child<HairSalonAllItemView>(root, "panel");
        m_Panel.target = root.transform;
        m_Panel.process = BeautyKit.Child(root, "process");
        BeautyKit.Set(m_Panel, "m_Mask", BeautyKit.Child(root, "mask"));
        BeautyKit.Set(m_Panel, "m_CurlerTipStart", root.transform);
        BeautyKit.Set(m_Panel, "m_CurlerTipEnd", root.transform);
        m_Panel.midRightRect = Rect("style", false);
        m_Style = m_Panel.midRightRect.gameObject.AddComponent<HairSalonUIControl>();
        BeautyKit.Set(m_Style, "m_CategoryScroll", BeautyKit.Scroll(m_Style.gameObject, "categories"));
        BeautyKit.Set(m_Style, "m_ItemScroll", BeautyKit.Scroll(m_Style.gameObject, "items"));
        Tools();
        BeautyKit.ProcessBar(root);
        BeautyKit.Open(GameSceneID.HairSalon, root);
    }

    private RectTransform Rect(string name, bool active)
    {
        RectTransform rect = BeautyKit.Child<RectTransform>(m_Panel.gameObject, name);
        rect.gameObject.SetActive(active);
        return rect;
    }

    private static T Tool<T>(RectTransform rect) where T : HairSalonBaseItem
    {
        T tool = BeautyKit.Child<T>(rect.gameObject, typeof(T).Name);
        tool.baseImg = tool.gameObject.AddComponent<Image>();
        tool.Trigger = BeautyKit.Child<RectTransform>(tool.gameObject, "trigger");
        return tool;
    }

    private static string Model(string name)
    {
        BeautyKit.Prefab(name).AddComponent<Animation>();
        return name;
    }

    /// <summary>
    /// The tools on their panels (the foam and water spots shared by shampoo, shower and dryer),
    /// and the find-bug popup that the comb opens.
    /// </summary>
    private void Tools()
    {
        RectTransform spots = BeautyKit.Child<RectTransform>(m_Panel.gameObject, "pao");
        foreach (Vector3 position in new[] { Pao1, Pao2 })
        {
            HairSalonPaoWater pao = BeautyKit.Child<HairSalonPaoWater>(spots.gameObject, "pao");
            pao.transform.position = position;
            pao.index = (int)position.x - 1;
            pao.rect = pao.gameObject.AddComponent<RectTransform>();
            pao.pao = BeautyKit.Child<Image>(pao.gameObject, "foam");
            pao.paoRect = pao.pao.gameObject.AddComponent<RectTransform>();
            pao.water = BeautyKit.Child<Image>(pao.gameObject, "water");
            pao.waterRect = pao.water.gameObject.AddComponent<RectTransform>();
        }
        m_Panel.combRect = Rect("comb", true);
        m_Panel.cutHairRect = Rect("cut", true);
        m_Panel.shampooRect = Rect("shampoo", false);
        m_Panel.showerRect = Rect("shower", false);
        m_Panel.direrRect = Rect("direr", false);
        m_Panel.curlerRect = Rect("curler", false);

        HairSalonBacteriaCombView comb = Tool<HairSalonBacteriaCombView>(m_Panel.combRect);
        comb.paoWaterParent = comb.Trigger;
        HairSalonScissorsView scissors = Tool<HairSalonScissorsView>(m_Panel.cutHairRect);
        scissors.m_3DItemName = Model("scissors");
        BeautyKit.Set(scissors, "tip", BeautyKit.Child(scissors.gameObject, "tip"));
        BeautyKit.Set(scissors, "tips", Enumerable.Range(0, 4).Select(i => BeautyKit.Child<Image>(scissors.gameObject, "tip")).ToArray());
        Tool<HairSalonShampooView>(m_Panel.shampooRect).paoWaterParent = spots;
        HairSalonShowerView shower = Tool<HairSalonShowerView>(m_Panel.showerRect);
        shower.paoWaterParent = spots;
        shower.moveTarget = shower.Trigger;
        shower.lineImg = shower.baseImg;
        BeautyKit.Set(shower, "m_SplashPar", BeautyKit.Child<ParticleSystem>(shower.gameObject, "splash"));
        HairSalonDirerView direr = Tool<HairSalonDirerView>(m_Panel.direrRect);
        direr.paoWaterParent = spots;
        direr.m_3DItemName = Model("direr");
        direr.moveTarget = direr.Trigger;
        direr.dropWater = BeautyKit.Prefab("drop");
        HairSalonDropWaterControl drop = direr.dropWater.AddComponent<HairSalonDropWaterControl>();
        drop.img = BeautyKit.Child<Image>(direr.dropWater, "img");
        drop.imgRect = drop.img.gameObject.AddComponent<RectTransform>();
        HairSalonCurlerView curler = Tool<HairSalonCurlerView>(m_Panel.curlerRect);
        curler.m_3DItemName = Model("curler");
        Model("salon_oil");
        BeautyKit.Set(curler, "mask", BeautyKit.Child(curler.gameObject, "mask"));
        BeautyKit.Set(curler, "mats", Enumerable.Range(0, 3).Select(i => new Material(Shader.Find("Standard"))).ToArray());
        BeautyKit.Set(curler, "oilPS", BeautyKit.Child<ParticleSystem>(curler.gameObject, "oil"));

        GameObject popup = BeautyKit.Prefab("HairSalonFindBug");
        popup.AddComponent<AppModalView>();
        HairSalonFindBugView bugs = popup.AddComponent<HairSalonFindBugView>();
        bugs.closeBtn = BeautyKit.Child<CCButton>(popup, "close");
        for (int i = 1; i <= 4; i++)
        {
            HairSalonBug1View bug = BeautyKit.Child<HairSalonBug1View>(popup, "bug");
            bug.index = i;
            bug.bugPanel = bugs;
            bug.bug = BeautyKit.Child<Image>(bug.gameObject, "image");
            bug.bugRect = bug.bug.gameObject.AddComponent<RectTransform>();
        }
    }

    private static Vector2 Screen(float x, float y)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, y));
    }

    private void Use<T>(params Vector2[] path) where T : HairSalonBaseItem
    {
        BeautyKit.Drag(Object.FindObjectOfType<T>(), path);
        Frames(60);
    }

    private static Vector2[] Hold(int frames, params Vector3[] spots)
    {
        return spots.SelectMany(s => Enumerable.Repeat((Vector2)Camera.main.WorldToScreenPoint(s), frames)).ToArray();
    }

    private HairSalonItemButton StyleItem(HairSalonStepType step, int index)
    {
        BeautyKit.Buttons<HairSalonCategoryButton>(BeautyKit.Get<CCScrollControl>(m_Style, "m_CategoryScroll")).First(b => b.m_stepType == step).OnPointerClick(null);
        Frames(5);
        return BeautyKit.Buttons<HairSalonItemButton>(BeautyKit.Get<CCScrollControl>(m_Style, "m_ItemScroll"))[index - 1];
    }

    private void ShowStyles()
    {
        Get<HairSalonToNextStepSignal>().Dispatch(HairSalonStepType.Curler);
        Frames(60);
    }

    [Fact]
    public void EachSalonStepDoneMovesThePanelOnWithStarsUpToTheStylesAndNext()
    {
        OpenScene();

        Use<HairSalonScissorsView>(Screen(0, 1.075f), Screen(-0.007f, 1.007f), Screen(0.1f, 1.03f), Screen(0.06f, 0.96f));
        Assert.True(m_Panel.shampooRect.gameObject.activeSelf);
        Use<HairSalonBacteriaCombView>(Hold(35, Vector3.zero));
        foreach (HairSalonBug1View bug in Object.FindObjectsOfType<HairSalonBug1View>())
        {
            bug.onClickHandler();
        }
        Frames(60);
        Assert.Null(Object.FindObjectOfType<HairSalonFindBugView>());
        Use<HairSalonShampooView>(Hold(12, Pao1, Pao2));
        Assert.True(m_Panel.showerRect.gameObject.activeSelf);
        Use<HairSalonShowerView>(Hold(12, Pao1, Pao2));
        Assert.True(m_Panel.direrRect.gameObject.activeSelf);
        Use<HairSalonDirerView>(Hold(30, Pao1, Pao2));
        Assert.True(m_Panel.curlerRect.gameObject.activeSelf);
        Use<HairSalonCurlerView>(Screen(-0.01f, 1f));
        Use<HairSalonCurlerView>(Screen(0.05f, 1f));
        Use<HairSalonCurlerView>(Screen(0.11f, 1f));
        Frames(200);

        Assert.True(m_Panel.midRightRect.gameObject.activeSelf);
        Assert.True(HairSalonData.Instance.canDrag);
        Assert.Equal(new[] { HairSalonStepType.CutHair, HairSalonStepType.Shampoo, HairSalonStepType.Shower, HairSalonStepType.Direr, HairSalonStepType.Curler }, HairSalonData.Instance.completeStepList);
        Assert.Equal(Enumerable.Repeat(13, 5), m_Stars);

        for (int i = 1; i <= 3; i++)
        {
            StyleItem(HairSalonStepType.HairColor, i).OnPointerClick(null);
        }
        Frames(400);
        Assert.True(m_Next.gameObject.activeSelf);
        Assert.Equal(GameSceneID.PartyEntrance, BeautyKit.Next(m_Next));
    }

    [Fact]
    public void StylesChosenFromThePanelArePutOnTheBrideAndSaved()
    {
        OpenScene();
        ShowStyles();

        StyleItem(HairSalonStepType.HairFront, 2).OnPointerClick(null);
        StyleItem(HairSalonStepType.HairBack, 3).OnPointerClick(null);
        StyleItem(HairSalonStepType.HairColor, 17).OnPointerClick(null);
        StyleItem(HairSalonStepType.HeadDress, 5).OnPointerClick(null);

        CCCharacterDress dress = Get<CCCharacterManager>().MainCharacter.Dress;
        Assert.Equal(2, dress.GetDressItem(DressCategory.HairFront).itemIndex);
        Assert.Equal(3, dress.GetDressItem(DressCategory.HairBack).itemIndex);
        Assert.Equal(5, dress.GetDressItem(DressCategory.HeadDress).itemIndex);
        Assert.NotNull(dress.GetDressObject(DressCategory.HeadDress));
        Assert.True(dress.GetDressObject(DressCategory.HairFront).activeSelf);
        Assert.False(HairSalonData.Instance.fakeHair.activeSelf);
        Assert.Equal(HairSalonData.Instance.GetChangeColorByIndex(17), dress.HairColor);
        Assert.True(StyleItem(HairSalonStepType.HeadDress, 5).InSelected);
        CCCharacterSaveData saved = Get<CCCharacterManager>().GetCharacterData(GameCharacterID.Girl);
        Assert.Contains(saved.m_DressList, d => d.category == DressCategory.HeadDress && d.itemIndex == 5);
        Assert.Equal(HairSalonData.Instance.GetChangeColorByIndex(17), saved.m_HairColor);
        Assert.Equal(Enumerable.Repeat(13, 5), m_Stars);

        StyleItem(HairSalonStepType.HeadDress, 5).OnPointerClick(null);
        Assert.Null(dress.GetDressObject(DressCategory.HeadDress));
        Assert.DoesNotContain(Get<CCCharacterManager>().GetCharacterData(GameCharacterID.Girl).m_DressList, d => d.category == DressCategory.HeadDress);
    }

    [Theory]
    [InlineData(512, 384, 2)]
    [InlineData(1000, 700, 4)]
    public void AStyleDraggedOntoTheBrideIsPutOnAndOneDroppedBesideHerIsNot(float x, float y, int expectedFront)
    {
        OpenScene();
        ShowStyles();
        HairSalonItemButton item = StyleItem(HairSalonStepType.HairFront, 2);

        BeautyKit.Drag(item, new Vector2(x, y));
        Frames(300);

        Assert.Equal(expectedFront, Get<CCCharacterManager>().MainCharacter.Dress.GetDressItem(DressCategory.HairFront).itemIndex);
    }
}
