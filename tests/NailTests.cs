/*
 * Drives the nail salon scene by building a hand skeleton, nail meshes, textures, item prefabs and
 * the scene in code, then opening it before each test. Tests drag items or erasers from the item
 * list onto world points of that hand and read the main character's NailControl. Nail, Ring and
 * Wrist give the points used both to place the bones and to aim the drags, so a drag lands on the
 * bone it targets. The last theory tests the paint kit alone on its own material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NailTests : GameTest
{
    /// <summary>
    /// The bone path from the pelvis down to the forearm, ending in a slash; {0} is the side, "L"
    /// or "R".
    /// </summary>
    private const string Arm = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 {0} Clavicle/Bip001 {0} UpperArm/Bip001 {0} Forearm/";
    private readonly List<int> m_Stars = new List<int>();
    private readonly CCScrollControl m_Categories;
    private readonly CCScrollControl m_Items;
    private readonly Texture2D m_Pattern = SceneKit.Texture(new Color(0f, 0f, 1f, 1f));

    /// <summary>
    /// The bride's left hand: fingers i (1 to 5) two units apart below the middle of the view,
    /// their rings a little lower, the right hand's rings further down, and the wrist above.
    /// </summary>
    private static Vector3 Nail(int finger) => new Vector3(2 * finger - 6, -2f, 0f);

    /// <summary>
    /// Fingers 1 to 5 sit one unit below their nail; 6 to 10 use nail finger-5 and sit 2.5 below,
    /// so ring 2 is at (-2, -3) and ring 7 at (-2, -4.5).
    /// </summary>
    private static Vector3 Ring(int finger) => finger <= 5 ? Nail(finger) + new Vector3(0f, -1f, 0f) : Nail(finger - 5) + new Vector3(0f, -2.5f, 0f);

    private static readonly Vector3 Wrist = new Vector3(0f, 2f, 0f);

    private static void Bone(GameObject root, string path, Vector3 position)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            // Finds each segment or creates it, so paths sharing a prefix share bones; only the
            // last bone is moved, to the world position.
            t = t.Find(name) ?? SceneKit.Child(t.gameObject, name).transform;
        }
        t.position = position;
    }

    /// <summary>
    /// Nail ends go two bones deeper, finger 0 ends one bone deeper, others sit on the finger bone.
    /// Finger("L", 1, "nail_02") gives the left arm path plus "Bip001 L Hand/Bip001 L
    /// Finger1/Bip001 L Finger11/Bip001 L Finger12/nail_02".
    /// </summary>
    private static string Finger(string hand, int finger, string end)
    {
        string f = "Bip001 " + hand + " Finger" + finger;
        string bone = string.Format(Arm, hand) + "Bip001 " + hand + " Hand/" + f;
        return bone + (end.StartsWith("nail") ? "/" + f + "1/" + f + "2/" : finger == 0 ? "/" + f + "1/" : "/") + end;
    }

    /// <summary>
    /// An item button prefab with its lock state; the polish brush and the erasers paint from a
    /// point on the button.
    /// </summary>
    private static T Button<T>(string path) where T : NailItemButton
    {
        GameObject go = SceneKit.Prefab(path);
        SceneKit.Lock<ButtonStateControl>(SceneKit.Child(go, "state"));
        T button = go.AddComponent<T>();
        Image icon = SceneKit.Child<Image>(go, "icon");
        // The clear button takes the icon's Transform in m_Icon, all others the Image.
        SceneKit.Set(button, "m_Icon", button is NailClearButton ? (object)icon.transform : icon);
        if (button is NailPolishButton || button is NailClearButton)
        {
            // Only the polish brush and the erasers get these three transforms.
            foreach (string field in new[] { "m_PaintTrans", "m_DragPos", "m_DefaultPos" })
            {
                SceneKit.Set(button, field, SceneKit.Child(go, field).transform);
            }
        }
        return button;
    }

    public NailTests()
    {
        GameMainController.SceneStaus = SceneStatus.Play;
        CCDragButton.Clear();
        GameObject bones = SceneKit.RegisterCharacters();
        for (int i = 1; i <= 5; i++)
        {
            // Finger bones count from 0 while nail and ring names count from 1, so finger i-1
            // carries nail_0i.
            Bone(bones, Finger("L", i - 1, "nail_0" + i), Nail(i));
            Bone(bones, Finger("L", i - 1, "ring_0" + i), Ring(i));
            // "D2" pads the number, so i = 1 gives ring_06 on the right hand.
            Bone(bones, Finger("R", i - 1, "ring_" + (i + 5).ToString("D2")), Ring(i + 5));
            for (int shape = 1; shape <= 6; shape++)
            {
                // Six shape models per finger, each mesh placed on that finger's nail.
                SceneKit.Mesh(SceneKit.Prefab(NailCategory.Shape.GetModelPath(i, shape)), "mesh").transform.position = Nail(i);
            }
        }
        Bone(bones, string.Format(Arm, "L") + "accessories_01", Wrist);
        SceneKit.Mesh(SceneKit.Prefab("nail_hand"), "mesh");
        SceneKit.Prefab(NailCategory.Ring.GetModelPath(1, 1));
        SceneKit.Mesh(SceneKit.Prefab(NailCategory.Accessory.GetModelPath(1, 7)), "mesh");
        SceneKit.Prefab("particle/Particle_nail_star_001");
        SceneKit.Prefab("particle/Particle_nail_star_002");
        SceneKit.Prefab<CCGuideCircle>("nail_guide");
        // Polish 2 is red, polish 1 white, and pattern 2 is the blue m_Pattern texture.
        SceneKit.Paint(NailCategory.Polish.GetTexturePath(2), Color.red);
        SceneKit.Paint(NailCategory.Polish.GetTexturePath(1), Color.white);
        SceneKit.Asset(NailCategory.Pattern.GetTexturePath(2), m_Pattern);

        SceneKit.Tab<NailCategoryButton>("button/NailCategoryButton");
        Button<NailShapeButton>("button/NailShapeButton");
        NailPolishButton polish = Button<NailPolishButton>("button/NailPolishButton");
        SceneKit.Set(polish, "m_Tool", SceneKit.Child<Image>(SceneKit.Child(polish.gameObject, "tool"), "brush"));
        Button<NailPatternButton>("button/NailPatternButton");
        Button<NailRingButton>("button/NailringButton");
        Button<NailAccessoryButton>("button/NailAccessoryButton");
        Button<NailClearButton>("button/NailClearButton");

        SceneKit.Cameras(null);
        // Ten units back from the hand's plane at z 0, so WorldToScreenPoint in Drag projects the
        // bones onto the screen.
        Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        NailSceneManager manager = SceneKit.Asleep<NailSceneManager>(null, "NailScene");
        GameObject scene = manager.gameObject;
        scene.AddComponent<NailColliderControl>();
        scene.AddComponent<NailInitControl>();
        NailUIControl ui = scene.AddComponent<NailUIControl>();
        SceneKit.Set(manager, "m_NextButton", SceneKit.Child<SceneNextButton>(scene, "next"));
        // The first list holds the category tabs, the second the items.
        CCScrollControl[] lists = SceneKit.Lists(ui);
        m_Categories = lists[0];
        m_Items = lists[1];
        NailGuideControl guide = SceneKit.Child<NailGuideControl>(scene, "guide");
        SceneKit.Set(guide, "m_AccessoryGuide", SceneKit.Child<CCGuideCircle>(guide.gameObject, "accessory"));
        SceneKit.Set(guide, "m_GuideManager", SceneKit.Child<CCGuideManager>(guide.gameObject, "finger"));
        foreach (string field in new[] { "m_CameraFar", "m_CameraNear", "m_CameraWork", "m_ShapePos", "m_RingPos", "m_AccessoryPos" })
        {
            // The three camera fields go to the UI control, the three position fields to the
            // guide, all set to the main camera's transform.
            SceneKit.Set(field.StartsWith("m_Camera") ? (object)ui : guide, field, Camera.main.transform);
        }
        scene.SetActive(true);
        Frames(2);
        // Two frames pass before the load-finished signal, then 30 more let the scene settle.
        Get<GameLoadLevelFinishedSignal>().Dispatch();
        Frames(30);
    }

    private static CCNailControl Nails => Get<CCCharacterManager>().MainCharacter.Dress.NailControl;

    /// <summary>
    /// The first material of the finger's shape mesh is the polish layer.
    /// </summary>
    private static Texture2D Polish(int finger) => (Texture2D)Layers(finger)[0].GetTexture("_MainTex");

    /// <summary>
    /// Opens the item's category and drags the item (or the category's eraser) from the list onto
    /// the point, as a finger would.
    /// </summary>
    private void Drag(NailCategory category, int texture, Vector3 target, bool eraser = false)
    {
        SceneKit.OpenTab<NailCategoryButton>(m_Categories, b => b.category == category);
        // First throws if no button has that texture number and eraser flag.
        NailItemButton button = SceneKit.Buttons<NailItemButton>(m_Items).First(b => b.Data.texture_index == texture && (b is NailClearButton) == eraser);
        Vector3 screen = Camera.main.WorldToScreenPoint(target);
        Input.mousePosition = screen;
        // The press starts 40 pixels left of the target, and the two drags both land on it.
        PointerEventData start = new PointerEventData(EventSystem.current) { position = new Vector2(screen.x - 40f, screen.y) };
        PointerEventData over = new PointerEventData(EventSystem.current) { position = new Vector2(screen.x, screen.y) };
        button.OnPointerDown(start);
        button.OnBeginDrag(start);
        button.OnDrag(over);
        button.OnDrag(over);
        // Pointer-up comes before end-drag here, the reverse of BeautyKit.Drag.
        button.OnPointerUp(over);
        button.OnEndDrag(over);
        Frames(30);
    }

    private void DoTheSecondNail()
    {
        Drag(NailCategory.Shape, 2, Nail(2));
        Drag(NailCategory.Polish, 2, Nail(2));
        Drag(NailCategory.Pattern, 2, Nail(2));
        // Ring on finger 2; the test expects ring 7, on the right hand, to match it.
        Drag(NailCategory.Ring, 1, Ring(2));
        Drag(NailCategory.Accessory, 7, Wrist);
    }

    private static Material[] Layers(int finger) => Nails.GetItem(NailCategory.Shape, finger).GetComponentInChildren<SkinnedMeshRenderer>().materials;

    [Fact]
    public void ShapePolishPatternRingAndAccessoryGoOnTheHandForStars()
    {
        DoTheSecondNail();

        Assert.Equal("nail_b_02", Nails.GetItem(NailCategory.Shape, 2).name);
        // Red at the nail's centre but still white at (10, 10), so only the painted area changes;
        // finger 3 stays white.
        Assert.Equal(Color.red, Polish(2).GetPixel(256, 256));
        Assert.Equal(Color.white, Polish(2).GetPixel(10, 10));
        Assert.Equal(Color.white, Polish(3).GetPixel(256, 256));
        Assert.Same(m_Pattern, Layers(2)[1].GetTexture("_MainTex"));
        Assert.Equal(1, Nails.GetItem(NailCategory.Ring, 2).texture_index);
        Assert.Equal(1, Nails.GetItem(NailCategory.Ring, 7).texture_index);
        Assert.Equal(7, Nails.GetItem(NailCategory.Accessory, 1).texture_index);
        // Five positive awards, one for each category applied.
        Assert.Equal(5, m_Stars.Count(star => star > 0));
    }

    [Fact]
    public void ErasersTakeEachOfThemOffAgain()
    {
        DoTheSecondNail();
        // The shape eraser carries texture number 1, the other erasers 0.
        Drag(NailCategory.Shape, 1, Nail(2), true);
        Drag(NailCategory.Polish, 0, Nail(2), true);
        Drag(NailCategory.Pattern, 0, Nail(2), true);
        Drag(NailCategory.Ring, 0, Ring(2), true);
        Drag(NailCategory.Accessory, 0, Wrist, true);

        Assert.Equal("nail_a_02", Nails.GetItem(NailCategory.Shape, 2).name);
        Assert.Equal(Color.white, Polish(2).GetPixel(256, 256));
        // The pattern layer is gone, leaving only the polish material.
        Assert.Single(Layers(2));
        Assert.Null(Nails.GetItem(NailCategory.Ring, 2));
        Assert.Null(Nails.GetItem(NailCategory.Ring, 7));
        Assert.Null(Nails.GetItem(NailCategory.Accessory, 1));
    }

    [Fact]
    public void ALockedShapeOffersTheVideoAndLeavesTheNail()
    {
        // Shape 3 is locked: the nail keeps shape a and no star is given.
        Drag(NailCategory.Shape, 3, Nail(2));

        Assert.Equal("nail_a_02", Nails.GetItem(NailCategory.Shape, 2).name);
        Assert.Empty(m_Stars);
    }

    [Theory]
    [InlineData(1f, false, true)]
    [InlineData(0f, false, false)]
    [InlineData(1f, true, false)]
    public void KitPaintsThroughTheMaskErasesBackAndGivesTheTextureBack(float maskAlpha, bool erase, bool painted)
    {
        Texture2D picture = SceneKit.Texture(Color.white);
        Material nail = new Material(Shader.Find("Standard"));
        nail.SetTexture("_MainTex", picture);
        TabTale.Zenmenia.CCPaintOneKit kit = new TabTale.Zenmenia.CCPaintOneKit(nail, "_MainTex");
        kit.CurrentBrush = new CocoMakeupBrush(SceneKit.Texture(Color.white));
        kit.CurrentBrush.Size = new Vector2(40, 40);
        kit.CurrentPaintMask = new CocoMakeupMask(SceneKit.Texture(new Color(1f, 1f, 1f, maskAlpha)));
        kit.CurrentPattern = new CocoMakeupPattern(SceneKit.Texture(Color.red), CocoMakeupPattern.FillMode.CanvasArea);
        kit.Paint(new Vector2(0.5f, 0.5f));
        kit.IsEraseMode = erase;
        kit.Paint(new Vector2(0.5f, 0.5f));

        Texture2D canvas = (Texture2D)nail.GetTexture("_MainTex");
        Assert.Equal(painted ? Color.red : Color.white, canvas.GetPixel(128, 128));
        // (5, 5) is near the corner, away from the brush painted at the centre, so it stays white
        // in every row.
        Assert.Equal(Color.white, canvas.GetPixel(5, 5));
        kit.CleanTexture();
        // CleanTexture puts the material's original texture object back.
        Assert.Same(picture, nail.GetTexture("_MainTex"));
    }
}
