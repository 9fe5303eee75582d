/*
 * Drives the spa scene end to end. OpenScene builds the scene objects with SceneKit, wires their
 * serialized fields by name and subscribes to the category and process-bar signals; the tests then
 * play drag gestures over the character's head and check the recorded signals, the head texture's
 * pixels and where the next button leads. Stroke turns face UV points into screen points through
 * OnFace, which reads SpaData.CharacterControl, so OpenScene must run before any stroke. m_Steps
 * and m_Stars keep every dispatched category and star amount in order, and the assertions compare
 * against them.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SpaTests : GameTest
{
    /// <summary>
    /// Painted into every category's mask in OpenScene, so a face pixel still equal to this colour
    /// marks a spot the treatment has not reached yet.
    /// </summary>
    private static readonly Color Cream = new Color(0f, 1f, 0f, 1f);
    /// <summary>
    /// UV centre of the face; OnFace maps it to the head collider's own origin because it subtracts
    /// 0.5 from each coordinate.
    /// </summary>
    private static readonly Vector2 Middle = new Vector2(0.5f, 0.5f);

    private GameSpaNozzleItemView m_Nozzle;
    private SpaCategoryControl m_UI;
    private SceneNextButton m_Next;
    /// <summary>
    /// Filled by the SpaCategorySignal listener in dispatch order and never cleared; xUnit makes a
    /// new test instance per test, so each test starts empty.
    /// </summary>
    private readonly List<SpaCategory> m_Steps = new List<SpaCategory>();
    private readonly List<int> m_Stars = new List<int>();

    /// <summary>
    /// Order matters: masks are painted and prefabs registered first, the scene manager is created
    /// and every field it and its children read is set, and BeautyKit.Open runs last with all of
    /// that in place.
    /// </summary>
    private void OpenScene()
    {
        SceneKit.RegisterCharacters();
        foreach (SpaCategory step in SpaData.GetCategory())
        {
            SceneKit.Paint(step.GetMaskName(), Cream);
        }
        GameObject tab = SceneKit.Prefab("spa_category");
        SpaCategoryButton tabButton = tab.AddComponent<SpaCategoryButton>();
        SceneKit.Set(tabButton, "m_icon", tab.AddComponent<Image>());
        SceneKit.Set(tabButton, "m_FinishedObj", SceneKit.Child(tab, "finished"));
        SceneKit.Prefab("particle_spa_face");
        SceneKit.Prefab<SpaNosestripControl>("spa_plant/nosestrip");
        GameObject tray = SceneKit.Prefab("tray");
        SpaTrayView trayView = tray.AddComponent<SpaTrayView>();
        SceneKit.Set(trayView, "m_Icons", new[] { tray.transform, tray.transform });
        GameObject mask = SceneKit.Prefab("spa_plant/mask");
        SceneKit.Set(mask.AddComponent<SpaMaskControl>(), "m_TrayPrefab", trayView);
        SceneKit.Child<SpaPasteButton>(mask, "cucumber0");
        SceneKit.Child<SpaPasteButton>(mask, "cucumber1");
        // List.Add is passed as the listener, so each dispatched value is appended as is;
        // subscribing before the scene opens means nothing dispatched during opening is missed.
        Get<SpaCategorySignal>().AddListener(m_Steps.Add);
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        SpaSceneManager scene = SceneKit.Asleep<SpaSceneManager>(null, "SpaScene");
        GameObject root = scene.gameObject;
        SceneKit.Cameras(root);
        m_Next = SceneKit.Child<SceneNextButton>(root, "next");
        m_Next.ButtonID = GameButtonID.Scene_Next;
        SceneKit.Set(scene, "m_NextSceneButton", m_Next);
        m_Nozzle = SceneKit.Child<GameSpaNozzleItemView>(root, "nozzle");
        m_Nozzle.transform.localPosition = new Vector3(4, -3, 1);
        SceneKit.Set(m_Nozzle, "m_Collider", m_Nozzle.gameObject.AddComponent<SphereCollider>());
        SceneKit.Set(scene, "m_NozzleView", m_Nozzle);
        SpaCharacterControl character = SceneKit.Child<SpaCharacterControl>(root, "character");
        SceneKit.Set(character, "m_PimpleGuide", Guide(character.gameObject, 7));
        SceneKit.Set(character, "m_PouchGuide", Guide(character.gameObject, 2));
        SpaPlantControl plant = SceneKit.Child<SpaPlantControl>(root, "plant");
        plant.nozzle = m_Nozzle;
        SceneKit.Set(plant, "m_mask", SceneKit.Child(plant.gameObject, "mask"));
        SpaParticleControl particles = SceneKit.Child<SpaParticleControl>(root, "particles");
        particles.gameObject.AddComponent<Camera>().enabled = false;
        // Each field name doubles as the name of the ParticleSystem child created for it.
        foreach (string field in new[] { "m_pimple", "m_Steam", "m_Perfume" })
        {
            SceneKit.Set(particles, field, SceneKit.Child<ParticleSystem>(particles.gameObject, field));
        }
        m_UI = SceneKit.Child<SpaCategoryControl>(root, "ui");
        SceneKit.Set(m_UI, "m_CategoryScroll", SceneKit.Scroll(m_UI.gameObject, "categories"));
        SceneKit.Set(m_UI, "m_NozzleView", m_Nozzle);
        SceneKit.Set(m_UI, "m_NextSceneButton", m_Next);
        SceneKit.Set(m_UI, "m_PlantControl", plant);
        SceneKit.ProcessBar(root);
        BeautyKit.Open(GameSceneID.Spa, root);
    }

    /// <summary>
    /// Creates a "guide" child under the parent and fills its m_Icons with children named icon0
    /// upward; with icons = 2 the list holds icon0 and icon1.
    /// </summary>
    private static SpaGuide Guide(GameObject parent, int icons)
    {
        SpaGuide guide = SceneKit.Child<SpaGuide>(parent, "guide");
        SceneKit.Set(guide, "m_Icons", Enumerable.Range(0, icons).Select(i => SceneKit.Child(guide.gameObject, "icon" + i)).ToList());
        return guide;
    }

    /// <summary>
    /// UV (0..1) becomes a local offset around the head collider, then world, then screen space
    /// through the main camera; uv (1, 0) gives local (0.5, -0.5, 0).
    /// </summary>
    private static Vector2 OnFace(Vector2 uv)
    {
        Transform head = SpaData.CharacterControl.HeadCollider.transform;
        return Camera.main.WorldToScreenPoint(head.TransformPoint(new Vector3(uv.x - 0.5f, uv.y - 0.5f, 0f)));
    }

    /// <summary>
    /// Picks the tool up and drags it over the face through the points, as the finger gestures
    /// report it, for some frames at each; then lets go.
    /// </summary>
    private void Stroke(IEnumerable<Vector2> uvs, int framesAtEach = 1)
    {
        // The drag begins at the nozzle's screen position under the UI camera, so the gesture
        // picks the tool up before moving it.
        Vector2 finger = GameMainController.UICamera.WorldToScreenPoint(m_Nozzle.transform.position);
        FingerGestures.PlayDrag(ContinuousGesturePhase.Started, finger, Vector2.zero);
        foreach (Vector2 uv in uvs)
        {
            for (int i = 0; i < framesAtEach; i++)
            {
                // The delta is measured from the last finger position, so when one point is held
                // for several frames only the first frame moves and the rest send a zero delta.
                FingerGestures.PlayDrag(ContinuousGesturePhase.Updated, OnFace(uv), OnFace(uv) - finger);
                finger = OnFace(uv);
                Frames(1);
            }
        }
        FingerGestures.PlayDrag(ContinuousGesturePhase.Finished, finger, Vector2.zero);
        // After release, 30 frames pass so the scene can react before the next stroke or
        // assertion.
        Frames(30);
    }

    /// <summary>
    /// Paint positions and then nozzle positions; the second test's expected steps show this pair
    /// finishes the cleanser and moves on to the mask.
    /// </summary>
    private void Cleanse()
    {
        Stroke(SpaData.Instance.m_PaintPosList.ToArray());
        Stroke(SpaData.Instance.m_NozzlePos.ToArray());
    }

    /// <summary>
    /// Samples the head material's texture at the UV scaled to pixels and truncated; uv (0.5, 0.5)
    /// on a 256-wide texture reads column 128.
    /// </summary>
    private Color Face(Vector2 uv, string texture = "_MainTex")
    {
        Texture2D face = (Texture2D)SpaData.CharacterControl.Character.Dress.body.m_HeadMeshRenderer.material.GetTexture(texture);
        return face.GetPixel((int)(uv.x * face.width), (int)(uv.y * face.height));
    }

    private void Cucumbers(Vector2 to)
    {
        // Every paste button found in the scene is dragged to the same screen point, so the order
        // of the search results does not matter.
        foreach (SpaPasteButton cucumber in Object.FindObjectsOfType<SpaPasteButton>())
        {
            BeautyKit.Drag(cucumber, to);
        }
        Frames(30);
    }

    [Fact]
    public void TheTreatmentRunsStepByStepThenStarsFillTheBarAndNextGoesToTheShoot()
    {
        OpenScene();
        SpaData data = SpaData.Instance;
        Vector2 spot = data.m_ConcealerData.m_PosData[0];
        Vector2 washed = data.m_NozzlePos[0];
        // Before any stroke, the first concealer spot still shows the mask paint.
        Assert.Equal(Cream, Face(spot));

        Stroke(data.m_PaintPosList.ToArray());
        // After the first paint stroke, the detail texture is fully opaque at the first nozzle
        // point.
        Assert.Equal(1f, Face(washed, "_DetailTex1").a);
        Stroke(data.m_NozzlePos.ToArray());
        Stroke(data.m_PaintPosList.ToArray());
        Cucumbers(OnFace(Middle));
        // The cucumbers are placed on the face centre and then dragged to a screen point away from
        // it.
        Cucumbers(new Vector2(1000, 700));
        Stroke(data.m_NozzlePos.ToArray());
        Stroke(data.m_PimplePos);
        Stroke(data.m_PimplePos);
        // A single short stroke at the centre, a pause, then the centre held for 100 frames.
        Stroke(new[] { Middle });
        Frames(60);
        Stroke(new[] { Middle }, 100);
        Stroke(data.m_PouchData.m_PosData);
        Stroke(data.m_ConcealerData.m_PosData);
        Stroke(new[] { Middle }, 70);

        // Categories in GetCategory's order with one more Perfume entry appended.
        Assert.Equal(SpaData.GetCategory().Concat(new[] { SpaCategory.Perfume }), m_Steps);
        Assert.All(SceneKit.Buttons<SpaCategoryButton>(SceneKit.Get<CCScrollControl>(m_UI, "m_CategoryScroll")), b => Assert.True(b.IsFinished()));
        // Eight star awards of 13 each, one per completed treatment.
        Assert.Equal(Enumerable.Repeat(13, 8), m_Stars);
        Assert.Equal(Color.white, Face(spot));
        Assert.Equal(0f, Face(washed, "_DetailTex1").a);

        // The next button only turns active some time after the last step, so 400 frames pass
        // before it is checked.
        Frames(400);
        Assert.True(m_Next.gameObject.activeSelf);
        Assert.Equal(GameSceneID.CoverShoot, BeautyKit.Next(m_Next));
    }

    [Fact]
    public void ATreatmentDoneAgainFromItsTabGivesNoMoreStarsAndMovesOnAgain()
    {
        OpenScene();
        Cleanse();
        // Clicking the first tab returns to the first treatment, and it is then done again.
        SceneKit.Buttons<SpaCategoryButton>(SceneKit.Get<CCScrollControl>(m_UI, "m_CategoryScroll"))[0].OnPointerClick(null);
        Frames(30);
        Cleanse();

        Assert.Equal(new[] { SpaCategory.Cleanser, SpaCategory.Mask, SpaCategory.Cleanser, SpaCategory.Mask }, m_Steps);
        // Repeating the treatment records its categories again but adds no second star award.
        Assert.Equal(new[] { 13 }, m_Stars);
    }

    [Fact]
    public void WithAllStarsNextGoesToTheParty()
    {
        OpenScene();
        // With the star count set high and the bar reported finished, the next button leads to the
        // party entrance instead of the cover shoot.
        StarData.Instance.CurStar = 99;
        Get<ProcessBarFinishedSignal>().Dispatch();

        Assert.Equal(GameSceneID.PartyEntrance, BeautyKit.Next(m_Next));
    }
}
