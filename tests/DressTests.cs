/*
 * Tests the dress scene. The constructor registers the prefabs that the scene's lists build from
 * and records every star amount sent on the progress signal. Open builds the scene manager with
 * its category list, item list and four-colour palette, then activates it. Pick clicks an item's
 * category and then the item. The tests check that a picked item is worn, earns 25 stars and is
 * saved, and that the palette recolours it. They also check that picking an item again brings back
 * the basic one, that a dress replaces top and bottom, and that drag and pinch gestures turn and
 * zoom only while fingers are enabled.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DressTests : GameTest
{
    /// <summary>
    /// Collects each value sent on ProcessBarAddSignal, so a test can assert both the amounts and
    /// how many there were.
    /// </summary>
    private readonly List<int> m_Stars = new List<int>();
    private CCScrollControl m_Categories;
    private CCScrollControl m_Items;
    private DressColorControl m_Palette;

    public DressTests()
    {
        // The scene status is set to Play before any scene is built.
        GameMainController.SceneStaus = SceneStatus.Play;
        SceneKit.RegisterCharacters();
        GameObject category = SceneKit.Prefab("dress_category");
        category.AddComponent<Image>();
        SceneKit.Set(category.AddComponent<DressCategoryButton>(), "m_icon", SceneKit.Child<Image>(category, "icon"));
        GameObject item = SceneKit.Prefab("dress_item");
        DressItemButton button = item.AddComponent<DressItemButton>();
        SceneKit.Set(button, "m_Selected", SceneKit.Child(item, "selected"));
        SceneKit.Set(button, "m_icon", SceneKit.Child<Image>(item, "icon"));
        SceneKit.Set(button, "root", SceneKit.Child(item, "hair_bg"));
        SceneKit.Set(button, "Duicon", SceneKit.Child(item, "duicon"));
        SceneKit.Child<Text>(item, "label");
        SceneKit.Prefab("character_rotate_arrow");
        SceneKit.Cameras(null);
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);
    }

    /// <summary>
    /// The dress scene as its scene file holds it: the manager, the two lists and the palette.
    /// </summary>
    private void Open(DressType type)
    {
        DressSceneManager manager = SceneKit.Asleep<DressSceneManager>(null, "DressScene");
        GameObject scene = manager.gameObject;
        SceneKit.Set(manager, "m_SceneType", type);
        SceneKit.Set(manager, "m_HomeButton", SceneKit.Child(scene, "home"));
        SceneKit.Set(manager, "m_NextSceneButton", SceneKit.Child<SceneNextButton>(scene, "next"));
        // The UI control's first list is used for categories and its second for items.
        CCScrollControl[] lists = SceneKit.Lists(SceneKit.Child<DressUIControl>(scene, "ui"));
        m_Categories = lists[0];
        m_Items = lists[1];
        m_Palette = SceneKit.Child<DressColorControl>(scene, "palette");
        SceneKit.Set(m_Palette, "m_Collider", SceneKit.Child(m_Palette.gameObject, "collider"));
        // The swatches colour1 to colour4 carry colorIndex 1 to 4; the recolour tests click
        // colour3.
        for (int colour = 1; colour <= 4; colour++)
        {
            DressColorButton swatch = SceneKit.Child<Image>(m_Palette.gameObject, "colour" + colour).gameObject.AddComponent<DressColorButton>();
            SceneKit.Set(swatch, "colorIndex", colour);
            SceneKit.Set(swatch, "m_Selected", SceneKit.Child(swatch.gameObject, "selected"));
        }
        // The scene is activated only after every field is set, and 20 frames let the lists fill.
        scene.SetActive(true);
        Frames(20);
    }

    /// <summary>
    /// The dress of the first CCCharacterControl found in the scene.
    /// </summary>
    private static CCCharacterDress Wearer => Object.FindObjectOfType<CCCharacterControl>().Dress;

    private void Pick(CCDressItemData item)
    {
        // First throws if no button matches, so a category or item missing from a list fails the
        // test there.
        SceneKit.Buttons<DressCategoryButton>(m_Categories).First(b => b.Category == item.category).OnPointerClick(null);
        // Twenty frames let the item list refill with the category's items before it is searched.
        Frames(20);
        SceneKit.Buttons<DressItemButton>(m_Items).First(b => b.ItemData == item).OnPointerClick(null);
    }

    [Theory]
    [InlineData(DressType.Girl, DressCategory.Top, GameCharacterID.Girl)]
    [InlineData(DressType.Boy, DressCategory.Tie, GameCharacterID.Boy)]
    public void PickedItemIsWornEarnsStarsAndIsLoadedBackFromTheRecords(DressType type, DressCategory category, GameCharacterID id)
    {
        Open(type);
        CCDressItemData item = new CCDressItemData(type, category, 5, 2);
        SceneKit.DressItem(item);
        Pick(item);

        // Uses the type's == operator instead of Assert.Equal.
        Assert.True(Wearer.GetDressItem(category) == item);
        Assert.NotNull(Wearer.GetDressObject(category));
        // Exactly one star award of 25 is sent.
        Assert.Equal(new[] { 25 }, m_Stars);
        // The record under "dress_save" must contain the item's string form.
        Assert.Contains(item.ToString(), Get<GameRecordStateModel>().GetString("dress_save"));

        Restart();
        Assert.Contains(item, Get<CCCharacterManager>().GetDressData(id));
    }

    [Fact]
    public void PaletteRecoloursTheWornItemAndSavesTheColour()
    {
        Open(DressType.Girl);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 1);
        // The recoloured item differs only in its last number, 1 becoming 3, which matches the
        // colour3 swatch. A red material is registered at its material path 0 so the worn mesh can
        // be checked for it.
        CCDressItemData recoloured = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 3);
        SceneKit.DressItem(top);
        Material red = new Material(Shader.Find("Standard"));
        red.color = Color.red;
        SceneKit.Asset(recoloured.GetMaterialPath(0), red);
        Pick(top);

        m_Palette.transform.Find("colour3").GetComponent<DressColorButton>().OnPointerClick(null);

        Assert.True(Wearer.GetDressItem(DressCategory.Top) == recoloured);
        Assert.Equal(Color.red, Wearer.GetDressObject(DressCategory.Top).GetComponentInChildren<SkinnedMeshRenderer>().material.color);
        Assert.Contains(recoloured.ToString(), Get<GameRecordStateModel>().GetString("dress_save"));
    }

    [Fact]
    public void GroomsPaletteRecoloursAndSavesTheGroomAndLeavesTheHiddenBride()
    {
        Open(DressType.Boy);
        CCDressItemData suit = new CCDressItemData(DressType.Boy, DressCategory.Suit, 3, 1);
        CCDressItemData recoloured = new CCDressItemData(DressType.Boy, DressCategory.Suit, 3, 3);
        SceneKit.DressItem(suit);
        Pick(suit);
        CCCharacterManager characters = Get<CCCharacterManager>();
        // The bride's worn and recorded outfits are captured as strings before the groom is
        // recoloured, then compared afterward.
        string brideWears = string.Join(";", characters.MainCharacter.Dress.GetDressData());
        string brideRecord = string.Join(";", characters.GetDressData(GameCharacterID.Girl));

        m_Palette.transform.Find("colour3").GetComponent<DressColorButton>().OnPointerClick(null);

        Assert.True(Wearer.GetDressItem(DressCategory.Suit) == recoloured);
        Assert.Contains(recoloured, characters.GetDressData(GameCharacterID.Boy));
        Assert.Equal(brideWears, string.Join(";", characters.MainCharacter.Dress.GetDressData()));
        Assert.Equal(brideRecord, string.Join(";", characters.GetDressData(GameCharacterID.Girl)));
    }

    [Fact]
    public void PickingTheWornItemAgainPutsTheBasicOneBackWithoutMoreStars()
    {
        Open(DressType.Girl);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 2);
        SceneKit.DressItem(top);
        Pick(top);
        SceneKit.Buttons<DressItemButton>(m_Items).First(b => b.ItemData == top).OnPointerClick(null);

        // The second click on the worn top puts back element 2 of the girl's basic outfit and
        // sends no further stars.
        Assert.True(Wearer.GetDressItem(DressCategory.Top) == DressData.GetBasicDressData(DressType.Girl)[2]);
        Assert.Equal(new[] { 25 }, m_Stars);
    }

    [Fact]
    public void DressTakesTheTopAndBottomSlotsUntilATopIsPicked()
    {
        Open(DressType.Girl);
        CCDressItemData dress = new CCDressItemData(DressType.Girl, DressCategory.Dress, 4, 1);
        CCDressItemData top = new CCDressItemData(DressType.Girl, DressCategory.Top, 5, 2);
        SceneKit.DressItem(dress);
        SceneKit.DressItem(top);
        Pick(dress);
        // After the dress is picked, no top object exists and the bottom item has index 0.
        Assert.Null(Wearer.GetDressObject(DressCategory.Top));
        Assert.Equal(0, Wearer.GetDressItem(DressCategory.Bottom).itemIndex);

        Pick(top);
        Assert.Null(Wearer.GetDressObject(DressCategory.Dress));
        // Picking a top removes the dress object and restores element 3 of the basic outfit in the
        // bottom slot.
        Assert.True(Wearer.GetDressItem(DressCategory.Bottom) == DressData.GetBasicDressData(DressType.Girl)[3]);
    }

    /// <summary>
    /// Plays a horizontal drag from (500, 400) through its started, updated and ended phases,
    /// waiting a frame after each.
    /// </summary>
    private static void Turn(float dx)
    {
        Vector2 finger = new Vector2(500, 400);
        FingerGestures.PlayDrag(ContinuousGesturePhase.Started, finger, new Vector2(dx, 0));
        Frames(1);
        FingerGestures.PlayDrag(ContinuousGesturePhase.Updated, finger + new Vector2(dx, 0), new Vector2(dx, 0));
        Frames(1);
        FingerGestures.PlayDrag(ContinuousGesturePhase.Ended, finger + new Vector2(dx, 0), Vector2.zero);
        Frames(1);
    }

    /// <summary>
    /// Plays a pinch through its three phases; the 30 frames at the end let the camera settle.
    /// </summary>
    private static void Zoom(float delta)
    {
        FingerGestures.PlayPinch(ContinuousGesturePhase.Started, delta);
        Frames(1);
        FingerGestures.PlayPinch(ContinuousGesturePhase.Updated, delta);
        Frames(1);
        FingerGestures.PlayPinch(ContinuousGesturePhase.Ended, 0);
        Frames(30);
    }

    [Fact]
    public void GesturesPlayedOnTheScreenTurnAndZoomTheBrideOnlyWhileTheyAreOn()
    {
        Open(DressType.Girl);
        Transform bride = Object.FindObjectOfType<CCCharacterControl>().transform;
        Transform camera = Camera.main.transform;
        float before = bride.eulerAngles.y;
        Vector3 far = camera.position;

        Turn(-100);
        Zoom(500);
        // A drag of -100 turns the bride by +30 degrees, taken modulo 360 and compared to one
        // decimal place. The zoom must also move the camera.
        Assert.Equal((before + 30) % 360, bride.eulerAngles.y, 1);
        Vector3 near = camera.position;
        Assert.NotEqual(far, near);

        // With fingers disabled, the same gestures change neither the bride's angle nor the
        // camera's position.
        Get<GameMainController>().SetFingerEnable(false);
        Turn(-100);
        Zoom(-500);
        Assert.Equal((before + 30) % 360, bride.eulerAngles.y, 1);
        Assert.Equal(near, camera.position);
    }
}
