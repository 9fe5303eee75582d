/*
 * Exercises the makeup scene through xUnit by building it entirely from code-made prefabs,
 * textures and wired fields, opening it, and then acting on it as a player would. A test either
 * drags item buttons or dispatches the scene's own choose, paint and end signals. It then checks
 * the head material's detail textures, the character's saved makeup dictionary, the star awards
 * and the Next button. BeautyKit holds the pointer, drag and scene-opening steps the beauty scenes
 * share. Textures made with SceneKit.Paint must exist before OpenScene, and OpenScene must run
 * before any helper that reads m_UI or m_Scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the beauty scenes (makeup, spa, salon) add to the scene kit: pointer drags, the scene the
/// Next button leads to, and the scene opened as the transition opens it.
/// </summary>
internal static class BeautyKit
{
    /// <summary>
    /// Sets Input.mousePosition as well as the event position, so code that polls the mouse and
    /// code that reads the event data both see the same point.
    /// </summary>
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
        // The drag begins where the button is on screen, converted from its UI world position by
        // CCTool.
        Vector2 start = CCTool.GetUIToScreenPos(button.transform.position);
        button.OnPointerDown(Pointer(start));
        button.OnBeginDrag(Pointer(start));
        // The first drag step is 40 pixels to the left of the start, so the drag leaves the list
        // sideways before following the path; a button at (100, 50) is first dragged to (60, 50).
        button.OnDrag(Pointer(start + new Vector2(-40, 0)));
        foreach (Vector2 point in path)
        {
            // One frame per point lets per-frame code react to each position before the next one
            // arrives.
            GameTest.Frames(1);
            button.OnDrag(Pointer(point));
        }
        // path.Last() throws on an empty path, so every caller passes at least one point; the 30
        // frames afterwards let the drop finish before the test asserts.
        button.OnEndDrag(Pointer(path.Last()));
        button.OnPointerUp(Pointer(path.Last()));
        GameTest.Frames(30);
    }

    // The scene the transition started by Next goes to.
    public static GameSceneID Next(CCButton next)
    {
        // The transition has to be set up before the click, because the click starts it; the
        // target is then read from the private m_EnterSceneID of the scene switch control.
        SceneKit.Transition();
        next.OnPointerClick(Pointer(Vector2.zero));
        return SceneKit.Get<GameSceneID>(GameMainController.sceneSwitchControl, "m_EnterSceneID");
    }

    /// <summary>The scene opened with no stars yet (the party needs all stars again) and no drag left.</summary>
    public static void Open(GameSceneID id, GameObject root)
    {
        StarData.Instance.CurStar = 0;
        CCDragButton.Clear();
        SceneKit.Open(id, root);
        GameTest.Frames(30);
    }
}

public class MakeupTests : GameTest
{
    /// <summary>
    /// The screen point that drags aim at to reach the lips; PaintBySignals paints at this same
    /// point unless given another x.
    /// </summary>
    private static readonly Vector2 Face = new Vector2(512, 384);

    private MakeupSceneManager m_Scene;
    private MakeupUIControl m_UI;
    /// <summary>
    /// Filled by the ProcessBarAddSignal listener added in OpenScene, one entry per star award, so
    /// tests can count awards and their amounts.
    /// </summary>
    private readonly List<int> m_Stars = new List<int>();

    private void OpenScene()
    {
        SceneKit.RegisterCharacters();
        // The mask and lipstick_003 are made as solid colours before the scene loads them;
        // lipstick 3 is red, which Detail later reads back from the head.
        SceneKit.Paint("mask/lip_mask", Color.white);
        SceneKit.Paint("textures/makeup/lipstick/lipstick_003", Color.red);
        MakeupCategoryButton category = SceneKit.Tab<MakeupCategoryButton>("makeup_category");
        Tool<MakeupLipstickButton>("lipstick");
        SceneKit.Set(Tool<MakeupEyeshadowButton>("eyeshadow"), "m_BgIcon", category.GetComponent<Image>());
        Tool<MakeupClearButton>("clear");
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        // Every field below is wired before BeautyKit.Open opens the scene.
        m_Scene = SceneKit.Asleep<MakeupSceneManager>(null, "SceneManager");
        GameObject root = m_Scene.gameObject;
        SceneKit.Cameras(root);
        m_UI = root.AddComponent<MakeupUIControl>();
        SceneNextButton next = SceneKit.Child<SceneNextButton>(root, "next");
        next.ButtonID = GameButtonID.Scene_Next;
        SceneKit.Set(m_Scene, "m_NextButton", next);
        SceneKit.Lists(m_UI);
        SceneKit.Set(m_UI, "m_ClearControl", SceneKit.Child<MakeupClearControl>(root, "clear"));
        SceneKit.Set(m_UI, "m_GuideControl", SceneKit.Child<MakeupGuideControl>(root, "guide"));
        SceneKit.Set(m_UI, "m_TopTransform", root.transform);
        BeautyKit.Open(GameSceneID.MakeUp, root);
    }

    /// <summary>
    /// Makes the prefab button/makeup_item_&lt;name&gt; with a move child holding an icon. It then
    /// looks up m_PaintTrans, m_StandbyAngle and m_MoveAngle as private instance fields of T; each
    /// one found gets a child of move with that name, and the rest are skipped. Reflection does not
    /// return private fields declared on base classes, so only fields declared on T itself are
    /// filled.
    /// </summary>
    private static T Tool<T>(string name) where T : MakeupItemButton
    {
        GameObject prefab = SceneKit.Prefab("button/makeup_item_" + name);
        T button = prefab.AddComponent<T>();
        GameObject move = SceneKit.Child(prefab, "move");
        SceneKit.Child<Image>(move, "icon");
        SceneKit.Set(button, "m_MoveTrans", move.transform);
        foreach (string part in new[] { "m_PaintTrans", "m_StandbyAngle", "m_MoveAngle" })
        {
            FieldInfo field = typeof(T).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(button, SceneKit.Child(move, part).transform);
            }
        }
        return button;
    }

    private CCScrollControl List(string field)
    {
        return SceneKit.Get<CCScrollControl>(m_UI, field);
    }

    private MakeupItemButton[] ChooseLipstick()
    {
        // Clicks the Lipstick tab with null event data; First throws if the category list has no
        // Lipstick tab.
        SceneKit.Buttons<MakeupCategoryButton>(List("m_CategoryScroll")).First(b => b.Data.type == MakeupCategoryType.Lipstick).OnPointerClick(null);
        Frames(30);
        // Read after 30 frames so the item list has been rebuilt for the new category; the first
        // test shows the clear tool comes last.
        return SceneKit.Buttons<MakeupItemButton>(List("m_ItemScroll"));
    }

    private void PaintLipstick()
    {
        // Index 2 is the third lipstick, textureIndex 3 because numbering starts at 1; it uses
        // lipstick_003, painted red, so the lips turn red and the saved lipstick value becomes 3.
        BeautyKit.Drag(ChooseLipstick()[2], Face);
    }

    private Color Detail(string texture, float u = 0.5f)
    {
        Texture2D tex = (Texture2D)Get<CCCharacterManager>().MainCharacter.Dress.body.m_HeadMeshRenderer.material.GetTexture(texture);
        // Samples at fraction u across the width and at half height; for a 256-pixel-wide texture,
        // u 0.8 gives x = (int)204.8 = 204.
        return tex.GetPixel((int)(tex.width * u), tex.height / 2);
    }

    private Dictionary<MakeupCategoryType, int> Makeup()
    {
        // Category to the chosen item's number, as the later asserts read it.
        return Get<CCCharacterManager>().MainCharacter.Dress.MakeupData.m_SaveDict;
    }

    /// <summary>
    /// Bypasses the buttons by firing the scene's signals in the order a drag would: choose the
    /// item, paint at (x, 384), then end with the item's key.
    /// </summary>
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
        // The first twelve lipsticks carry texture numbers 1 to 12 in list order.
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
        // The first lipstick gives one award of 25 and one achievement; the second identical paint
        // below adds no award.
        Assert.Equal(new[] { 25 }, m_Stars);
        Assert.Single(Get<GameRecordStateModel>().makeupAchievementsList);

        PaintLipstick();
        Assert.Equal(new[] { 25 }, m_Stars);
    }

    [Fact]
    public void ACheekColourTintsTheSharedBlushTexture()
    {
        // Both cheek textures are plain white, so the pixel read on _DetailTex1 is the colour the
        // cheek item applies.
        SceneKit.Paint("mask/cheek_mask", Color.white);
        SceneKit.Paint("textures/makeup/cheek/cheek", Color.white);
        OpenScene();

        PaintBySignals(MakeupCategoryType.Cheek, 1);

        Assert.Equal((Color)new Color32(255, 186, 109, 255), Detail("_DetailTex1"));
        Assert.Equal(1, Makeup()[MakeupCategoryType.Cheek]);
    }

    [Fact]
    public void WipingTheLipsClearsTheLipstickButLeavesThePaintingOnItsOwnLayer()
    {
        SceneKit.Paint("textures/makeup/painting/painting_001", Color.black);
        OpenScene();
        PaintLipstick();
        // The painting goes 23 pixels right of Face, and the u 0.8 reads check it there, apart
        // from the lip centre read at u 0.5.
        PaintBySignals(MakeupCategoryType.Painting, 1, 512 + 23);
        Assert.Equal(Color.black, Detail("_DetailTex3", 0.8f));
        // Tags the mouth collider as Mouth so the eraser drag has a mouth to hit.
        SceneKit.Child<SphereCollider>(m_Scene.gameObject, "mouth").gameObject.AddComponent<MakeupClearColliderTag>().ColliderTag = MakeupClearTag.Mouth;

        // The eraser, the last button, is first dragged to (1000, 700) and then onto Face.
        BeautyKit.Drag(ChooseLipstick().Last(), new Vector2(1000, 700), Face);

        Assert.Equal(0f, Detail("_DetailTex3").a);
        Assert.Equal(Color.black, Detail("_DetailTex3", 0.8f));
        Assert.Equal(new[] { MakeupCategoryType.Painting }, Makeup().Keys);
        // The wipe also leaves the saved dress string with no Lipstick entry.
        Assert.DoesNotContain("Lipstick", Get<GameRecordStateModel>().GetString("dress_save"));
    }

    [Fact]
    public void PaintedMakeupIsSavedWithTheOutfitAndOnTheFaceAfterARestart()
    {
        OpenScene();
        PaintLipstick();

        // After the restart the characters are registered again and the main character rebuilt,
        // then saved, before the saved makeup is read.
        Restart();
        SceneKit.RegisterCharacters();
        CCCharacterManager characters = Get<CCCharacterManager>();
        characters.InitMainCharacter();
        characters.SaveCharacterDress(characters.MainCharacter);
        Assert.Equal(3, characters.GetCharacterData(GameCharacterID.Girl).m_MakeupData.m_SaveDict[MakeupCategoryType.Lipstick]);
        OpenScene();
        Assert.Equal(Color.red, Detail("_DetailTex3"));
    }

    [Theory]
    [InlineData(0, GameSceneID.HairSalon)]
    [InlineData(99, GameSceneID.PartyEntrance)]
    public void NextShowsOnceTheBarIsFullAndLeadsToTheSalonOrWithAllStarsToTheParty(int stars, GameSceneID expected)
    {
        OpenScene();
        // Set after opening, because BeautyKit.Open resets stars to 0; 0 leads to the salon and 99
        // to the party.
        StarData.Instance.CurStar = stars;
        SceneNextButton next = SceneKit.Get<SceneNextButton>(m_Scene, "m_NextButton");
        Assert.False(next.gameObject.activeSelf);

        // Next stays hidden until the bar reports it is full.
        Get<ProcessBarFinishedSignal>().Dispatch();

        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(expected, BeautyKit.Next(next));
    }
}
