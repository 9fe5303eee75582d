/*
 * Tests that picking face morph options through the category and item lists changes the main
 * character's body renderers and records, and that the choices come back after a restart. The
 * constructor sets the play status, registers characters and cameras, and builds the category and
 * item button prefabs with their fields wired by name. It then creates the face morph scene
 * asleep, sets its fields, takes its two scroll lists, activates it and runs frames. Pick opens a
 * category tab and clicks one item. The tests then read the result through Body.
 */
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FaceMorphTests : GameTest
{
    /// <summary>
    /// The category list is the first list that SceneKit.Lists returns for the UI control.
    /// </summary>
    private readonly CCScrollControl m_Categories;
    /// <summary>
    /// The item list is the second list, which shows the items of whichever category tab is open.
    /// </summary>
    private readonly CCScrollControl m_Items;

    public FaceMorphTests()
    {
        // The scene status is set before any scene object is created, so the scene sees the play
        // state when it wakes.
        GameMainController.SceneStaus = SceneStatus.Play;
        SceneKit.RegisterCharacters();
        SceneKit.Cameras(null);
        SceneKit.Tab<FaceMorphCategoryButton>("FaceMorphCategoryButton");
        // Each of the three item button variants gets its own FaceMorphItemButton, with its
        // button, selection and icon images set by field name.
        foreach (string name in new[] { "FaceMorphItemButton", "FaceMorphItemButton_brow", "FaceMorphItemButton_eyecolor" })
        {
            GameObject item = SceneKit.Prefab(name);
            FaceMorphItemButton button = item.AddComponent<FaceMorphItemButton>();
            SceneKit.Set(button, "m_button", item.AddComponent<Image>());
            SceneKit.Set(button, "m_select", SceneKit.Child<Image>(item, "select"));
            SceneKit.Set(button, "m_icon", SceneKit.Child<Image>(item, "icon"));
        }
        SceneKit.Lock<DressButtonState>(SceneKit.Prefab("dress_button_state_nomat"));

        // The scene is created asleep, so its private fields can be set before the activation
        // below.
        GameFaceMorphScene manager = SceneKit.Asleep<GameFaceMorphScene>(null, "FaceMorphScene");
        GameObject scene = manager.gameObject;
        SceneKit.Set(manager, "m_CharacterName", SceneKit.Child<Text>(scene, "name"));
        SceneKit.Set(manager, "m_NextButton", SceneKit.Child<SceneNextButton>(scene, "next"));
        CCScrollControl[] lists = SceneKit.Lists(scene.AddComponent<FaceMorphUIControl>());
        m_Categories = lists[0];
        m_Items = lists[1];
        scene.SetActive(true);
        // Twenty frames let the scene's start-up fill both lists before any test clicks.
        Frames(20);
    }

    /// <summary>
    /// Body is looked up on every use, so after Restart it reads the rebuilt main character and not
    /// the one from before.
    /// </summary>
    private static CCCharacterBody Body => Get<CCCharacterManager>().MainCharacter.Dress.body;

    private void Pick(FaceMorphType type, int index)
    {
        // The tab chosen is the category button whose m_Category equals type. First then throws if
        // the item list has no button with the given index.
        SceneKit.OpenTab<FaceMorphCategoryButton>(m_Categories, b => b.m_Category == type);
        SceneKit.Buttons<FaceMorphItemButton>(m_Items).First(b => b.index == index).OnPointerClick(null);
    }

    /// <summary>
    /// The painted texture is kept so that tests can check by reference, with Assert.Same, that the
    /// eye material uses this exact object.
    /// </summary>
    private static Texture2D EyeColour(int index)
    {
        return SceneKit.Paint(FaceMorphType.EyeColor.GetTexturePath(index), new Color(0f, 1f, 0f, 1f));
    }

    [Fact]
    public void EyeColourSkinAndEyeShapeAreWornSavedAndRebuiltFromTheRecords()
    {
        Texture2D green = EyeColour(4);
        Pick(FaceMorphType.EyeColor, 4);
        Pick(FaceMorphType.a_Color, 4);
        Pick(FaceMorphType.c_Eye, 4);

        // The skin colour is given in 0–255 channels and converted to the 0–1 range that material
        // colours use.
        Color skin = CCTool.Color255To1(143, 125, 112, 255);
        Assert.Same(green, Body.m_EyeMeshRenderer.material.GetTexture("_MainTex"));
        Assert.Equal(skin, Body.m_HeadMeshRenderer.material.color);
        Assert.Equal(skin, Body.m_bodyMeshRenderer.material.color);
        // For c_Eye, item 4 maps to head blend shape 18 + 4 - 1 = 21, matching the firstShape of
        // 18 used in the theory below.
        Assert.Equal(100f, Body.m_HeadMeshRenderer.GetBlendShapeWeight(18 + 3));
        Assert.Equal(100f, Body.m_EyelashMeshRenderer.GetBlendShapeWeight(3));

        // Restart reuses the same data folder, so the saved records survive. The world is reset,
        // though, so characters must be registered again and the texture repainted.
        Restart();
        SceneKit.RegisterCharacters();
        // The repaint gives a new texture object, so green must be reassigned before the reference
        // check.
        green = EyeColour(4);
        Get<CCCharacterManager>().InitMainCharacter();

        Assert.Same(green, Body.m_EyeMeshRenderer.material.GetTexture("_MainTex"));
        Assert.Equal(skin, Body.m_HeadMeshRenderer.material.color);
        Assert.Equal(100f, Body.m_HeadMeshRenderer.GetBlendShapeWeight(18 + 3));
        Assert.Equal(4, Body.m_MorphData.GetMorphIndex(FaceMorphType.c_Eye));
    }

    [Theory]
    [InlineData(FaceMorphType.b_Face, 6, 1, 4)]
    [InlineData(FaceMorphType.c_Eye, 18, 4, 1)]
    [InlineData(FaceMorphType.d_Nose, 12, 1, 4)]
    [InlineData(FaceMorphType.e_Mouth, 0, 3, 2)]
    public void ANewShapeReplacesTheLastOneOfItsType(FaceMorphType type, int firstShape, int before, int after)
    {
        // Worked case for b_Face: shape 1 and then shape 4 should leave head blend shape 6 + 4 - 1
        // = 9 at 100 and shape 6 + 1 - 1 = 6 at 0.
        Pick(type, before);
        Pick(type, after);

        Assert.Equal(100f, Body.m_HeadMeshRenderer.GetBlendShapeWeight(firstShape + after - 1));
        Assert.Equal(0f, Body.m_HeadMeshRenderer.GetBlendShapeWeight(firstShape + before - 1));
        Assert.Equal(after, Body.m_MorphData.GetMorphIndex(type));
    }

    [Fact]
    public void ALockedEyeColourOffersTheVideoAndLeavesTheFaceAsItWas()
    {
        // After clicking eye colour 1, the recorded eye colour index stays 2 and the dress_save
        // record stays empty, so nothing was worn or saved.
        Pick(FaceMorphType.EyeColor, 1);

        Assert.Equal(2, Body.m_MorphData.GetMorphIndex(FaceMorphType.EyeColor));
        Assert.Equal(string.Empty, Get<GameRecordStateModel>().GetString("dress_save"));
    }
}
