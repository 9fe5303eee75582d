using System.Collections.Generic;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SpaTests : GameTest
{
    private static readonly Color Cream = new Color(0f, 1f, 0f, 1f);
    private static readonly Vector2 Middle = new Vector2(0.5f, 0.5f);

    private GameSpaNozzleItemView m_Nozzle;
    private SpaCategoryControl m_UI;
    private SceneNextButton m_Next;
    private readonly List<SpaCategory> m_Steps = new List<SpaCategory>();
    private readonly List<int> m_Stars = new List<int>();

    private void OpenScene()
    {
        BeautyKit.Bride();
        foreach (SpaCategory step in SpaData.GetCategory())
        {
            BeautyKit.Paint(step.GetMaskName(), Cream);
        }
        GameObject tab = BeautyKit.Prefab("spa_category");
        SpaCategoryButton tabButton = tab.AddComponent<SpaCategoryButton>();
        BeautyKit.Set(tabButton, "m_icon", tab.AddComponent<Image>());
        BeautyKit.Set(tabButton, "m_FinishedObj", BeautyKit.Child(tab, "finished"));
        BeautyKit.Prefab("particle_spa_face");
        BeautyKit.Prefab("spa_plant/nosestrip").AddComponent<SpaNosestripControl>();
        GameObject tray = BeautyKit.Prefab("tray");
        SpaTrayView trayView = tray.AddComponent<SpaTrayView>();
        BeautyKit.Set(trayView, "m_Icons", new[] { tray.transform, tray.transform });
        GameObject mask = BeautyKit.Prefab("spa_plant/mask");
        BeautyKit.Set(mask.AddComponent<SpaMaskControl>(), "m_TrayPrefab", trayView);
        BeautyKit.Child<SpaPasteButton>(mask, "cucumber0");
        BeautyKit.Child<SpaPasteButton>(mask, "cucumber1");
        Get<SpaCategorySignal>().AddListener(m_Steps.Add);
        Get<ProcessBarAddSignal>().AddListener(m_Stars.Add);

        GameObject root = new GameObject("SpaScene");
        root.SetActive(false);
        BeautyKit.Cameras(root);
        SpaSceneManager scene = root.AddComponent<SpaSceneManager>();
        m_Next = BeautyKit.Child<SceneNextButton>(root, "next");
        m_Next.ButtonID = GameButtonID.Scene_Next;
        BeautyKit.Set(scene, "m_NextSceneButton", m_Next);
        m_Nozzle = BeautyKit.Child<GameSpaNozzleItemView>(root, "nozzle");
        m_Nozzle.transform.localPosition = new Vector3(4, -3, 1);
        BeautyKit.Set(m_Nozzle, "m_Collider", m_Nozzle.gameObject.AddComponent<SphereCollider>());
        BeautyKit.Set(scene, "m_NozzleView", m_Nozzle);
        SpaCharacterControl character = BeautyKit.Child<SpaCharacterControl>(root, "character");
        BeautyKit.Set(character, "m_PimpleGuide", Guide(character.gameObject, 7));
        BeautyKit.Set(character, "m_PouchGuide", Guide(character.gameObject, 2));
        SpaPlantControl plant = BeautyKit.Child<SpaPlantControl>(root, "plant");
        plant.nozzle = m_Nozzle;
        BeautyKit.Set(plant, "m_mask", BeautyKit.Child(plant.gameObject, "mask"));
        SpaParticleControl particles = BeautyKit.Child<SpaParticleControl>(root, "particles");
        particles.gameObject.AddComponent<Camera>().enabled = false;
        foreach (string field in new[] { "m_pimple", "m_Steam", "m_Perfume" })
        {
            BeautyKit.Set(particles, field, BeautyKit.Child<ParticleSystem>(particles.gameObject, field));
        }
        m_UI = BeautyKit.Child<SpaCategoryControl>(root, "ui");
        BeautyKit.Set(m_UI, "m_CategoryScroll", BeautyKit.Scroll(m_UI.gameObject, "categories"));
        BeautyKit.Set(m_UI, "m_NozzleView", m_Nozzle);
        BeautyKit.Set(m_UI, "m_NextSceneButton", m_Next);
        BeautyKit.Set(m_UI, "m_PlantControl", plant);
        BeautyKit.ProcessBar(root);
        BeautyKit.Open(GameSceneID.Spa, root);
    }

    private static SpaGuide Guide(GameObject parent, int icons)
    {
        SpaGuide guide = BeautyKit.Child<SpaGuide>(parent, "guide");
        BeautyKit.Set(guide, "m_Icons", Enumerable.Range(0, icons).Select(i => BeautyKit.Child(guide.gameObject, "icon" + i)).ToList());
        return guide;
    }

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
        DragGestureSignal drag = Get<DragGestureSignal>();
        BeautyKit.Pointer(GameMainController.UICamera.WorldToScreenPoint(m_Nozzle.transform.position));
        drag.Dispatch(new DragGesture { Phase = ContinuousGesturePhase.Started });
        foreach (Vector2 uv in uvs)
        {
            for (int i = 0; i < framesAtEach; i++)
            {
                drag.Dispatch(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = OnFace(uv) });
                Frames(1);
            }
        }
        drag.Dispatch(new DragGesture { Phase = ContinuousGesturePhase.Finished });
        Frames(30);
    }

    private void Cleanse()
    {
        Stroke(SpaData.Instance.m_PaintPosList.ToArray());
        Stroke(SpaData.Instance.m_NozzlePos.ToArray());
    }

    private Color Face(Vector2 uv, string texture = "_MainTex")
    {
        Texture2D face = (Texture2D)SpaData.CharacterControl.Character.Dress.body.m_HeadMeshRenderer.material.GetTexture(texture);
        return face.GetPixel((int)(uv.x * face.width), (int)(uv.y * face.height));
    }

    private void Cucumbers(Vector2 to)
    {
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
        Assert.Equal(Cream, Face(spot));

        Stroke(data.m_PaintPosList.ToArray());
        Assert.Equal(1f, Face(washed, "_DetailTex1").a);
        Stroke(data.m_NozzlePos.ToArray());
        Stroke(data.m_PaintPosList.ToArray());
        Cucumbers(OnFace(Middle));
        Cucumbers(new Vector2(1000, 700));
        Stroke(data.m_NozzlePos.ToArray());
        Stroke(data.m_PimplePos);
        Stroke(data.m_PimplePos);
        Stroke(new[] { Middle });
        Frames(60);
        Stroke(new[] { Middle }, 100);
        Stroke(data.m_PouchData.m_PosData);
        Stroke(data.m_ConcealerData.m_PosData);
        Stroke(new[] { Middle }, 70);

        Assert.Equal(SpaData.GetCategory().Concat(new[] { SpaCategory.Perfume }), m_Steps);
        Assert.All(BeautyKit.Buttons<SpaCategoryButton>(BeautyKit.Get<CCScrollControl>(m_UI, "m_CategoryScroll")), b => Assert.True(b.IsFinished()));
        Assert.Equal(Enumerable.Repeat(13, 8), m_Stars);
        Assert.Equal(Color.white, Face(spot));
        Assert.Equal(0f, Face(washed, "_DetailTex1").a);

        Frames(400);
        Assert.True(m_Next.gameObject.activeSelf);
        Assert.Equal(GameSceneID.CoverShoot, BeautyKit.Next(m_Next));
    }

    [Fact]
    public void ATreatmentDoneAgainFromItsTabGivesNoMoreStarsAndMovesOnAgain()
    {
        OpenScene();
        Cleanse();
        BeautyKit.Buttons<SpaCategoryButton>(BeautyKit.Get<CCScrollControl>(m_UI, "m_CategoryScroll"))[0].OnPointerClick(null);
        Frames(30);
        Cleanse();

        Assert.Equal(new[] { SpaCategory.Cleanser, SpaCategory.Mask, SpaCategory.Cleanser, SpaCategory.Mask }, m_Steps);
        Assert.Equal(new[] { 13 }, m_Stars);
    }

    [Fact]
    public void WithAllStarsNextGoesToTheParty()
    {
        OpenScene();
        StarData.Instance.CurStar = 99;
        Get<ProcessBarFinishedSignal>().Dispatch();

        Assert.Equal(GameSceneID.PartyEntrance, BeautyKit.Next(m_Next));
    }
}
