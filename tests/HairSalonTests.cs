/*
 * Tests the hair salon scene end to end. Scissors, comb, shampoo, shower, dryer and curler are
 * dragged in turn, and the panel must move on to the style list and the next button, awarding
 * stars along the way. Style picks are checked to be worn and saved, and a dragged style must be
 * worn only when dropped on the bride. OpenScene registers the characters, dress items, icon
 * prefabs and tool objects, then wires the scene's fields by hand before BeautyKit opens the
 * scene. Tests drive the tools through Use, which drags along screen points, and reach the style
 * list through StyleItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HairSalonTests : GameTest
{
    /// <summary>
    /// Foam and water spot positions in world space; their x values also set each spot's index
    /// below.
    /// </summary>
    private static readonly Vector3 Pao1 = new Vector3(2, -2, 1);
    private static readonly Vector3 Pao2 = new Vector3(3, -2, 1);

    /// <summary>
    /// The tool panel, whose step rectangles switch on as each step is finished.
    /// </summary>
    private HairSalonAllItemView m_Panel;
    private HairSalonUIControl m_Style;
    private SceneNextButton m_Next;
    /// <summary>
    /// Each value sent by ProcessBarAddSignal is added here, in order, so the star awards can be
    /// compared as a sequence.
    /// </summary>
    private readonly List<int> m_Stars = new List<int>();

    /// <summary>
    /// Must run inside each test before anything else, because it needs the game started by the
    /// GameTest constructor.
    /// </summary>
    private void OpenScene()
    {
        SceneKit.RegisterCharacters();
        Get<CCCharacterManager>().InitMainCharacter();
        // A veil and a crown are worn before the salon opens, so the first test can check that
        // they are still active after leaving.
        foreach (DressCategory part in new[] { DressCategory.Veil, DressCategory.Crown })
        {
            CCDressItemData worn = new CCDressItemData(DressType.Girl, part, 1);
            SceneKit.DressItem(worn);
            Get<CCCharacterManager>().MainCharacter.Dress.AddDress(worn);
        }
        // Registers front hair, back hair and headdress items 1 to 8 with their icons. For
        // example, i = 2 gives an icon path ending in DUICON_bridge_<category>_002_color_001,
        // where <category> is CCEnum.Get(part) and the index is padded by D3.
        for (int i = 1; i <= 8; i++)
        {
            foreach (DressCategory part in new[] { DressCategory.HairFront, DressCategory.HairBack })
            {
                SceneKit.DressItem(new CCDressItemData(DressType.Girl, part, i));
                SceneKit.Prefab<RectTransform>(string.Format("UI/bride/{1}/DUICON_bridge_{1}_{0:D3}_color_001", i, CCEnum.Get(part)));
            }
            SceneKit.Prefab(new CCDressItemData(DressType.Girl, DressCategory.HeadDress, i).GetPrefabsPath());
        }
        GameObject wig = SceneKit.Prefab("hairforsalon");
        wig.AddComponent<Animation>();
        wig.AddComponent<HairMoveAnimationControl>();
        DefaultHairMatCtrl wigColour = wig.AddComponent<DefaultHairMatCtrl>();
        // The wig's colour control gets a single material to recolour.
        wigColour.mats = new Material[] { new ProceduralMaterial(Shader.Find("Standard")) };
        GameObject water = SceneKit.Prefab("drop/moveDropWater");
        SceneKit.Child<Animation>(water, "move").gameObject.AddComponent<HairMoveAnimationControl>();
        HairSalonDyeWaterHideControl drops = water.AddComponent<HairSalonDyeWaterHideControl>();
        // The drop water control has ten renderer fields, s16 to s25, each set to a child of the
        // same name.
        for (int i = 16; i <= 25; i++)
        {
            SceneKit.Set(drops, "s" + i, SceneKit.Child<SkinnedMeshRenderer>(water, "s" + i));
        }
        GameObject category = SceneKit.Prefab("hairsalon_category");
        SceneKit.Set(category.AddComponent<HairSalonCategoryButton>(), "m_icon", category.AddComponent<Image>());
        GameObject item = SceneKit.Prefab("hair_item");
        HairSalonItemButton itemButton = item.AddComponent<HairSalonItemButton>();
        SceneKit.Set(itemButton, "m_Selected", SceneKit.Child(item, "selected"));
        SceneKit.Set(itemButton, "iconImage", SceneKit.Child<Image>(item, "icon"));
        // The listener must be added before the scene opens, so that no star award from the steps
        // is missed.
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        // The scene is created asleep so that its fields can be wired before BeautyKit.Open starts
        // it.
        GameHairSalonScenceManager scene = SceneKit.Asleep<GameHairSalonScenceManager>(null, "HairSalon");
        GameObject root = scene.gameObject;
        SceneKit.Cameras(root);
        m_Next = scene.nextBtn = SceneKit.Child<SceneNextButton>(root, "next");
        m_Next.ButtonID = GameButtonID.Scene_Next;
        scene.m_MirCam = SceneKit.Child<Camera>(root, "mirror");
        // The mirror camera is found and left disabled while the scene is set up.
        scene.m_MirCam.enabled = false;
        scene.m_MirImage = SceneKit.Child<RawImage>(root, "mirror_image");
        m_Panel = scene.allItemView = SceneKit.Child<HairSalonAllItemView>(root, "panel");
        m_Panel.target = root.transform;
        m_Panel.process = SceneKit.Child(root, "process");
        SceneKit.Set(m_Panel, "m_Mask", SceneKit.Child(root, "mask"));
        SceneKit.Set(m_Panel, "m_CurlerTipStart", root.transform);
        SceneKit.Set(m_Panel, "m_CurlerTipEnd", root.transform);
        // The style rectangle starts inactive; the first test expects it to be active once all
        // tool steps are done.
        m_Panel.midRightRect = Rect("style", false);
        m_Style = m_Panel.midRightRect.gameObject.AddComponent<HairSalonUIControl>();
        SceneKit.Lists(m_Style);
        Tools();
        SceneKit.ProcessBar(root);
        BeautyKit.Open(GameSceneID.HairSalon, root);
    }

    /// <summary>
    /// Finds or makes the named child of the panel and sets its active state, so each tool's panel
    /// starts shown or hidden as the step order needs.
    /// </summary>
    private RectTransform Rect(string name, bool active)
    {
        RectTransform rect = SceneKit.Child<RectTransform>(m_Panel.gameObject, name);
        rect.gameObject.SetActive(active);
        return rect;
    }

    /// <summary>
    /// Each tool is a child named after its own type. It gets a base image and a trigger rectangle,
    /// which every HairSalonBaseItem here is given.
    /// </summary>
    private static T Tool<T>(RectTransform rect) where T : HairSalonBaseItem
    {
        T tool = SceneKit.Child<T>(rect.gameObject, typeof(T).Name);
        tool.baseImg = tool.gameObject.AddComponent<Image>();
        tool.Trigger = SceneKit.Child<RectTransform>(tool.gameObject, "trigger");
        return tool;
    }

    /// <summary>
    /// Registers an animated prefab under the name and returns that name, so a tool's m_3DItemName
    /// can be set in the same line.
    /// </summary>
    private static string Model(string name)
    {
        SceneKit.Prefab<Animation>(name);
        return name;
    }

    /// <summary>
    /// The tools on their panels (the foam and water spots shared by shampoo, shower and dryer),
    /// and the find-bug popup that the comb opens.
    /// </summary>
    private void Tools()
    {
        // One parent holds both spots, and shampoo, shower and dryer all use it as their
        // paoWaterParent.
        RectTransform spots = SceneKit.Child<RectTransform>(m_Panel.transform.parent.gameObject, "pao");
        foreach (Vector3 position in new[] { Pao1, Pao2 })
        {
            HairSalonPaoWater pao = SceneKit.Child<HairSalonPaoWater>(spots.gameObject, "pao");
            pao.transform.position = position;
            // Pao1 has x 2, giving index 1; Pao2 has x 3, giving index 2.
            pao.index = (int)position.x - 1;
            pao.rect = pao.gameObject.AddComponent<RectTransform>();
            pao.pao = SceneKit.Child<Image>(pao.gameObject, "foam");
            pao.paoRect = pao.pao.gameObject.AddComponent<RectTransform>();
            pao.water = SceneKit.Child<Image>(pao.gameObject, "water");
            pao.waterRect = pao.water.gameObject.AddComponent<RectTransform>();
        }
        // Only comb and scissors start active. Shampoo, shower, dryer and curler are hidden until
        // earlier steps finish, which the first test checks one by one.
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
        SceneKit.Set(scissors, "tip", SceneKit.Child(scissors.gameObject, "tip"));
        // The scissors get four tip images, each a child named "tip".
        SceneKit.Set(scissors, "tips", Enumerable.Range(0, 4).Select(i => SceneKit.Child<Image>(scissors.gameObject, "tip")).ToArray());
        Tool<HairSalonShampooView>(m_Panel.shampooRect).paoWaterParent = spots;
        HairSalonShowerView shower = Tool<HairSalonShowerView>(m_Panel.showerRect);
        shower.paoWaterParent = spots;
        shower.moveTarget = shower.Trigger;
        shower.lineImg = shower.baseImg;
        SceneKit.Set(shower, "m_SplashPar", SceneKit.Child<ParticleSystem>(shower.gameObject, "splash"));
        HairSalonDirerView direr = Tool<HairSalonDirerView>(m_Panel.direrRect);
        direr.paoWaterParent = spots;
        direr.m_3DItemName = Model("direr");
        direr.moveTarget = direr.Trigger;
        direr.dropWater = SceneKit.Prefab("drop");
        HairSalonDropWaterControl drop = direr.dropWater.AddComponent<HairSalonDropWaterControl>();
        drop.img = SceneKit.Child<Image>(direr.dropWater, "img");
        drop.imgRect = drop.img.gameObject.AddComponent<RectTransform>();
        // The curler gets three materials, a mask and an oil particle system, and the salon_oil
        // model is registered beside it.
        HairSalonCurlerView curler = Tool<HairSalonCurlerView>(m_Panel.curlerRect);
        curler.m_3DItemName = Model("curler");
        Model("salon_oil");
        SceneKit.Set(curler, "mask", SceneKit.Child(curler.gameObject, "mask"));
        SceneKit.Set(curler, "mats", Enumerable.Range(0, 3).Select(i => new Material(Shader.Find("Standard"))).ToArray());
        SceneKit.Set(curler, "oilPS", SceneKit.Child<ParticleSystem>(curler.gameObject, "oil"));

        GameObject popup = SceneKit.Prefab("HairSalonFindBug");
        popup.AddComponent<AppModalView>();
        HairSalonFindBugView bugs = popup.AddComponent<HairSalonFindBugView>();
        bugs.closeBtn = SceneKit.Child<CCButton>(popup, "close");
        bugs.hair1 = SceneKit.Child<Image>(popup, "hair1");
        bugs.hair2 = SceneKit.Child<Image>(popup, "hair2");
        // The find-bug popup holds four bugs in fields bug1 to bug4, each knowing its index and
        // its panel.
        for (int i = 1; i <= 4; i++)
        {
            HairSalonBug1View bug = SceneKit.Asleep<HairSalonBug1View>(popup, "bug");
            SceneKit.Set(bugs, "bug" + i, bug);
            bug.index = i;
            bug.bugPanel = bugs;
            bug.bug = SceneKit.Child<Image>(bug.gameObject, "image");
            bug.bugRect = bug.bug.gameObject.AddComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Converts a world point to a screen point through the main camera, which drags need.
    /// </summary>
    private static Vector2 Screen(float x, float y)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, y));
    }

    /// <summary>
    /// Drags the first tool of type T found in the scene along the points, then runs 60 frames for
    /// the step's animations and signals to finish.
    /// </summary>
    private void Use<T>(params Vector2[] path) where T : HairSalonBaseItem
    {
        BeautyKit.Drag(Object.FindObjectOfType<T>(), path);
        Frames(60);
    }

    /// <summary>
    /// Repeats each spot's screen point frames times, in order, to hold the pointer there. For
    /// example, Hold(12, Pao1, Pao2) gives 24 points, 12 on each spot.
    /// </summary>
    private static Vector2[] Hold(int frames, params Vector3[] spots)
    {
        return spots.SelectMany(s => Enumerable.Repeat((Vector2)Camera.main.WorldToScreenPoint(s), frames)).ToArray();
    }

    /// <summary>
    /// Opens the style category whose m_stepType matches and waits 5 frames for the item list to
    /// fill. The index is 1-based, so item 2 is element 1.
    /// </summary>
    private HairSalonItemButton StyleItem(HairSalonStepType step, int index)
    {
        SceneKit.Buttons<HairSalonCategoryButton>(SceneKit.Get<CCScrollControl>(m_Style, "m_CategoryScroll")).First(b => b.m_stepType == step).OnPointerClick(null);
        Frames(5);
        return SceneKit.Buttons<HairSalonItemButton>(SceneKit.Get<CCScrollControl>(m_Style, "m_ItemScroll"))[index - 1];
    }

    /// <summary>
    /// Sends the Curler step straight to the next-step signal to reach the style list without using
    /// the tools; the style test still expects five awards of 13 stars.
    /// </summary>
    private void ShowStyles()
    {
        Get<HairSalonToNextStepSignal>().Dispatch(HairSalonStepType.Curler);
        Frames(60);
    }

    [Fact]
    public void EachSalonStepDoneMovesThePanelOnWithStarsUpToTheStylesAndNext()
    {
        OpenScene();

        // Four screen points near the head make up a cut.
        Use<HairSalonScissorsView>(Screen(0, 1.075f), Screen(-0.007f, 1.007f), Screen(0.1f, 1.03f), Screen(0.06f, 0.96f));
        Assert.True(m_Panel.shampooRect.gameObject.activeSelf);
        // Holding the comb 35 frames at the origin opens the find-bug popup, and clicking every
        // bug must close it.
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
        // After the shower, every foam spot's water image is fully opaque, which is what the dryer
        // then works on.
        Assert.All(Object.FindObjectsOfType<HairSalonPaoWater>(), spot => Assert.Equal(1f, spot.water.color.a));
        Use<HairSalonDirerView>(Hold(30, Pao1, Pao2));
        Assert.True(m_Panel.curlerRect.gameObject.activeSelf);
        // Three curler taps at different points along the hair, followed by a long wait for the
        // curling to finish.
        Use<HairSalonCurlerView>(Screen(-0.01f, 1f));
        Use<HairSalonCurlerView>(Screen(0.05f, 1f));
        Use<HairSalonCurlerView>(Screen(0.11f, 1f));
        Frames(200);

        Assert.True(m_Panel.midRightRect.gameObject.activeSelf);
        Assert.True(HairSalonData.Instance.canDrag);
        // The steps must be recorded in exactly this order, and the stars must come as five awards
        // of 13 each.
        Assert.Equal(new[] { HairSalonStepType.CutHair, HairSalonStepType.Shampoo, HairSalonStepType.Shower, HairSalonStepType.Direr, HairSalonStepType.Curler }, HairSalonData.Instance.completeStepList);
        Assert.Equal(Enumerable.Repeat(13, 5), m_Stars);

        for (int i = 1; i <= 3; i++)
        {
            // Choosing three hair colours is what makes the next button appear, after a long wait.
            StyleItem(HairSalonStepType.HairColor, i).OnPointerClick(null);
        }
        Frames(400);
        Assert.True(m_Next.gameObject.activeSelf);
        // BeautyKit.Next presses the button and returns the scene the game moves to.
        Assert.Equal(GameSceneID.PartyEntrance, BeautyKit.Next(m_Next));
        Frames(120);
        CCCharacterDress bride = Get<CCCharacterManager>().MainCharacter.Dress;
        // The veil and crown worn before the salon must still be shown after leaving it.
        Assert.True(bride.GetDressObject(DressCategory.Veil).activeSelf && bride.GetDressObject(DressCategory.Crown).activeSelf);
    }

    [Fact]
    public void StylesChosenFromThePanelArePutOnTheBrideAndSaved()
    {
        OpenScene();
        ShowStyles();

        StyleItem(HairSalonStepType.HairFront, 2).OnPointerClick(null);
        StyleItem(HairSalonStepType.HairBack, 3).OnPointerClick(null);
        // Hair colour uses its own index, 17, which maps to a colour through GetChangeColorByIndex
        // rather than to a registered item.
        StyleItem(HairSalonStepType.HairColor, 17).OnPointerClick(null);
        StyleItem(HairSalonStepType.HeadDress, 5).OnPointerClick(null);

        CCCharacterDress dress = Get<CCCharacterManager>().MainCharacter.Dress;
        Assert.Equal(2, dress.GetDressItem(DressCategory.HairFront).itemIndex);
        Assert.Equal(3, dress.GetDressItem(DressCategory.HairBack).itemIndex);
        Assert.Equal(5, dress.GetDressItem(DressCategory.HeadDress).itemIndex);
        Assert.NotNull(dress.GetDressObject(DressCategory.HeadDress));
        Assert.True(dress.GetDressObject(DressCategory.HairFront).activeSelf);
        // Once a real front hair is worn, the salon's fake hair is hidden.
        Assert.False(HairSalonData.Instance.fakeHair.activeSelf);
        Assert.Equal(HairSalonData.Instance.GetChangeColorByIndex(17), dress.HairColor);
        // Going back to the headdress list must show item 5 as selected.
        Assert.True(StyleItem(HairSalonStepType.HeadDress, 5).InSelected);
        CCCharacterSaveData saved = Get<CCCharacterManager>().GetCharacterData(GameCharacterID.Girl);
        Assert.Contains(saved.m_DressList, d => d.category == DressCategory.HeadDress && d.itemIndex == 5);
        Assert.Equal(HairSalonData.Instance.GetChangeColorByIndex(17), saved.m_HairColor);
        Assert.Equal(Enumerable.Repeat(13, 5), m_Stars);

        // Clicking the selected headdress again takes it off and removes it from the saved dress
        // list.
        StyleItem(HairSalonStepType.HeadDress, 5).OnPointerClick(null);
        Assert.Null(dress.GetDressObject(DressCategory.HeadDress));
        Assert.DoesNotContain(Get<CCCharacterManager>().GetCharacterData(GameCharacterID.Girl).m_DressList, d => d.category == DressCategory.HeadDress);
    }

    /// <summary>
    /// A drop at 512,384 puts front hair 2 on. A drop at 1000,700 leaves front hair 4, so nothing
    /// was put on.
    /// </summary>
    [Theory]
    [InlineData(512, 384, 2)]
    [InlineData(1000, 700, 4)]
    public void AStyleDraggedOntoTheBrideIsPutOnAndOneDroppedBesideHerIsNot(float x, float y, int expectedFront)
    {
        OpenScene();
        ShowStyles();
        HairSalonItemButton item = StyleItem(HairSalonStepType.HairFront, 2);

        BeautyKit.Drag(item, new Vector2(x, y));
        // Three hundred frames give the drop time to settle and any return animation time to
        // finish.
        Frames(300);

        Assert.Equal(expectedFront, Get<CCCharacterManager>().MainCharacter.Dress.GetDressItem(DressCategory.HairFront).itemIndex);
    }
}
