using System;
using System.IO;
using System.Reflection;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the cover shoot and the prom entrance load: the two characters and the scene transition as
/// prefabs, the scene root as the scene would hold it, and the scene opened as the transition
/// opens it.
/// </summary>
internal static class ShootKit
{
    private static GameObject s_Holder;

    public static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
        {
            type = type.BaseType;
        }
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>An active prefab kept asleep under an inactive holder, registered at its Resources path.</summary>
    public static GameObject Prefab(string path)
    {
        if (s_Holder == null)
        {
            s_Holder = new GameObject("Prefabs");
            s_Holder.SetActive(false);
        }
        GameObject prefab = new GameObject(path);
        prefab.transform.SetParent(s_Holder.transform);
        Resources.RegisterPrefab(path, prefab);
        return prefab;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A button under parent, with a particle under it for the buttons that play one.</summary>
    public static T Button<T>(GameObject parent, GameButtonID id) where T : CCButton
    {
        T button = Child<T>(parent, id.ToString());
        button.ButtonID = id;
        Child<ParticleSystem>(button.gameObject, "Particle");
        return button;
    }

    public static void Click(CCButton button)
    {
        button.OnPointerClick(null);
    }

    public static void Click(Component root, GameButtonID id)
    {
        Click(Array.Find(root.GetComponentsInChildren<CCButton>(), b => b.ButtonID == id));
    }

    public static void RegisterCharacters()
    {
        foreach (string path in new[] { "girl_prefabs", "boy_prefabs" })
        {
            GameObject character = Prefab(path);
            character.AddComponent<Animator>();
            character.AddComponent<CCCharacterControl>();
            CCCharacterBoneControl bone = Child<CCCharacterBoneControl>(character, "Bone");
            GameObject pelvis = Child(bone.gameObject, "Bip001 Pelvis");
            Child(Child(Child(Child(pelvis, "Bip001 Spine"), "Bip001 Spine1"), "Bip001 Spine2"), "Bip001 Neck");
            Set(bone, "m_MainBone", pelvis);
        }

        CCCharacterBody body = Prefab("girl_body").AddComponent<CCCharacterBody>();
        body.m_bodyMeshRenderer = Mesh(body.gameObject, "Body");
        body.m_HeadMeshRenderer = Mesh(body.gameObject, "Head");
        body.m_EyeMeshRenderer = Mesh(body.gameObject, "Eye");
        body.m_EyelashMeshRenderer = Mesh(body.gameObject, "Eyelash");
        body.Eye = body.m_EyeMeshRenderer.gameObject;
        body.EyeBlow = Mesh(body.gameObject, "EyeBlow").gameObject;

        foreach (CCDressItemData item in DressData.GetBasicDressData(DressType.Girl))
        {
            if (item.category == DressCategory.HairBack || item.category == DressCategory.HairFront)
            {
                Mesh(Prefab(item.GetDefaultPrefabsPath()), "Hair");
                Resources.RegisterPrefab(item.GetMaterialPath(0), new ProceduralMaterial(Shader.Find("Standard")));
            }
        }
    }

    private static SkinnedMeshRenderer Mesh(GameObject parent, string name)
    {
        SkinnedMeshRenderer renderer = Child<SkinnedMeshRenderer>(parent, name);
        renderer.sharedMesh = new Mesh();
        return renderer;
    }

    /// <summary>The transition between scenes, with the parts it moves.</summary>
    public static void RegisterTransition()
    {
        GameObject prefab = Prefab("UI Scene Transition");
        SceneSwitchControl control = prefab.AddComponent<SceneSwitchControl>();
        Set(control, "m_LeftTrans", Child(prefab, "Left").transform);
        Set(control, "m_RightTrans", Child(prefab, "Right").transform);
        Set(control, "m_Logo", Child(prefab, "Logo").transform);
        Set(control, "m_Loading", Child(prefab, "Loading"));
    }

    /// <summary>The product bought: the store's record, then the billing's success signal.</summary>
    public static void Buy(GameProductID product)
    {
        StoreData.Instance.m_Inventory.SetQuantity(StoreData.Instance.GetProductKey(product), 1);
        Resolve<IAPPurchaseDoneSignal>().Dispatch(new PurchaseIAPResult(IAPResult.Success));
    }

    /// <summary>
    /// Opens a scene from the map as the transition does: the scene's ID is set, its root (built
    /// inactive by the caller) wakes, and the end of loading is signalled.
    /// </summary>
    public static void Open(GameSceneID id, GameObject root)
    {
        GameData.Instance.CurGpType = GPType.Default;
        GameData.Instance.SetCurSceneID(GameSceneID.Map);
        GameData.Instance.SetCurSceneID(id);
        root.SetActive(true);
        PlayerLoopDriver.Run(2, 1f / 30f);
        Resolve<GameLoadLevelFinishedSignal>().Dispatch();
    }

    public static T Resolve<T>()
    {
        return ((CrossContext)Context.firstContext).injectionBinder.GetInstance<T>();
    }

    public static string[] Pictures()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Pictures");
        return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
    }

    public static Transform Popup(string name)
    {
        ModalsCanvas canvas = UnityEngine.Object.FindObjectOfType<ModalsCanvas>();
        return canvas == null ? null : canvas.transform.Find(name);
    }
}

public class CoverShootTests : GameTest
{
    private GameCoverShootSceneManager m_Scene;
    private CCButton m_ShotButton;
    private MeshRenderer m_Background;

    private void BuildScene(bool bought = true)
    {
        ShootKit.RegisterCharacters();
        ShootKit.RegisterTransition();

        GameObject start = ShootKit.Prefab("cover_start");
        CSStartPopup startPopup = start.AddComponent<CSStartPopup>();
        ShootKit.Set(startPopup, "m_Character", ShootKit.Child(start, "Character"));
        ShootKit.Set(startPopup, "m_Talk", ShootKit.Child(start, "Talk"));
        ShootKit.Set(startPopup, "m_Bottom", ShootKit.Child(start, "Bottom"));

        GameObject result = ShootKit.Prefab("cover_result");
        CSResultPopup resultPopup = result.AddComponent<CSResultPopup>();
        resultPopup.m_Character = ShootKit.Child(result, "Character");
        resultPopup.mPeopleTalk = ShootKit.Child(result, "Talk");
        resultPopup.mBtnOk = ShootKit.Button<SceneNextButton>(result, GameButtonID.CS_Result_OK);
        resultPopup.mBtnSave = ShootKit.Button<CCButton>(result, GameButtonID.CS_Result_Save).gameObject;
        ShootKit.Set(resultPopup, "m_SceneNext", ShootKit.Button<SceneNextButton>(result, GameButtonID.Scene_Next));
        ShootKit.Set(resultPopup, "m_BtnClose", ShootKit.Button<CCButton>(result, GameButtonID.CS_Result_Close).gameObject);
        GameObject low = ShootKit.Child(result, "Low");
        ShootKit.Set(resultPopup, "m_Root_Low", low.transform);
        ShootKit.Set(resultPopup, "m_Root_High", ShootKit.Child(result, "High").transform);

        GameObject root = new GameObject("CoverShoot");
        root.SetActive(false);
        m_Scene = root.AddComponent<GameCoverShootSceneManager>();
        Camera camera = ShootKit.Child<Camera>(root, "Camera");
        camera.gameObject.tag = "MainCamera";
        CSCameraControl cameraControl = camera.gameObject.AddComponent<CSCameraControl>();
        ShootKit.Child<Camera>(root, "UICamera").gameObject.tag = "UICamera";

        GameObject cover = ShootKit.Child(root, "Cover");
        CSCoverControl coverControl = cover.AddComponent<CSCoverControl>();
        m_Background = ShootKit.Child<MeshRenderer>(cover, "Background");
        ShootKit.Set(coverControl, "m_Nomal_Bg", ShootKit.Child(cover, "NormalBg"));
        ShootKit.Set(coverControl, "m_SelectedCover", ShootKit.Child<Image>(cover, "SelectedCover"));
        ShootKit.Set(coverControl, "m_SelectedText", ShootKit.Child<Image>(cover, "SelectedText"));
        ShootKit.Set(coverControl, "m_BgMeshRenderer", m_Background);

        Sprite[] covers = new Sprite[3];
        Sprite[] texts = new Sprite[3];
        Transform[] cameraEnds = new Transform[3];
        foreach (CoverPhotoID id in Enum.GetValues(typeof(CoverPhotoID)))
        {
            int i = (int)id;
            covers[i] = Resources.Load<Sprite>("cover_" + i);
            texts[i] = Resources.Load<Sprite>("cover_text_" + i);
            cameraEnds[i] = ShootKit.Child(root, "CameraEnd" + i).transform;
            cameraEnds[i].position = new Vector3(0, 1, -5 + i);

            ShootKit.Set(ShootKit.Button<CSStartItem>(start, GameButtonID.None), "m_PhotoID", id);

            CSResultItem item = ShootKit.Button<CSResultItem>(low, GameButtonID.None);
            ShootKit.Set(item, "m_PhotoID", id);
            ShootKit.Set(item, "m_Selected", ShootKit.Child(item.gameObject, "Selected"));
            ShootKit.Set(item, "m_Normal", ShootKit.Child(item.gameObject, "Normal"));
            ShootKit.Set(item, "m_Photo", ShootKit.Child<Image>(item.gameObject, "Photo"));

            GameObject photo = ShootKit.Child(root, "Photo" + i);
            CoverShootPhotoView view = photo.AddComponent<CoverShootPhotoView>();
            ShootKit.Set(view, "m_PhotoID", id);
            ShootKit.Set(view, "m_Selected", ShootKit.Child(photo, "Selected"));
            ShootKit.Set(view, "m_Photo", ShootKit.Child<Image>(photo, "Picture"));
            ShootKit.Child<ParticleSystem>(photo, "Particle");
        }
        ShootKit.Set(coverControl, "m_PhotoCoverArray", covers);
        ShootKit.Set(coverControl, "m_CoverText", texts);
        ShootKit.Set(cameraControl, "m_CameraTransform", cameraEnds);

        CSTalkControl talk = ShootKit.Child<CSTalkControl>(root, "Talk");
        ShootKit.Set(talk, "m_Talk", ShootKit.Child(talk.gameObject, "Bubble"));
        ShootKit.Set(m_Scene, "m_Talk", talk);
        ShootKit.Set(m_Scene, "m_Camera_White", ShootKit.Child<RectTransform>(root, "White"));
        ShootKit.Set(m_Scene, "m_CameraEffect", ShootKit.Child(root, "CameraEffect"));
        m_ShotButton = ShootKit.Button<CCButton>(root, GameButtonID.Photo_Photoshot);
        ShootKit.Set(m_Scene, "m_ShotButton", m_ShotButton.gameObject);

        if (bought)
        {
            ShootKit.Buy(GameProductID.CoverShoot);
        }
        ShootKit.Open(GameSceneID.CoverShoot, root);
    }

    private string[] Shots()
    {
        return Directory.GetFiles(Application.temporaryCachePath, "shot_*.png");
    }

    private void ChooseCoverAndShoot(CoverPhotoID cover)
    {
        Frames(60);
        CSStartItem item = Array.Find(ShootKit.Popup("cover_start").GetComponentsInChildren<CSStartItem>(), i => i.PhotoID == cover);
        ShootKit.Click(item);
        Frames(60);
        for (int i = 0; i < 3; i++)
        {
            ShootKit.Click(m_ShotButton);
            Frames(60);
        }
    }

    [Fact]
    public void ChosenCoverIsShotThreeTimesAndThePickedShotIsSavedBeforeLeaving()
    {
        BuildScene();
        ChooseCoverAndShoot(CoverPhotoID.CS_Cover_02);

        Assert.Null(ShootKit.Popup("cover_start"));
        Assert.Equal(Resources.Load<Sprite>("cover_1").texture, m_Background.material.GetTexture("_MainTex"));
        Assert.Equal(3, Shots().Length);
        Transform result = ShootKit.Popup("cover_result");
        Assert.NotNull(result);
        Frames(60);

        CSResultItem first = Array.Find(result.GetComponentsInChildren<CSResultItem>(), i => i.PhotoID == CoverPhotoID.CS_Cover_01);
        ShootKit.Click(first);
        ShootKit.Click(result, GameButtonID.CS_Result_OK);
        Frames(60);
        string picked = Path.GetFileNameWithoutExtension(m_Scene.GetPhotoPath(CoverPhotoID.CS_Cover_01));
        ShootKit.Click(result, GameButtonID.CS_Result_Save);
        Frames(60);

        string[] saved = ShootKit.Pictures();
        Assert.Single(saved);
        Assert.StartsWith(picked + "_", Path.GetFileName(saved[0]));
        Assert.Equal(GameSceneID.PartyEntrance, GameData.Instance.CurSceneID);
        Assert.Empty(Shots());
    }

    [Fact]
    public void RestartDeletesTheShotsAndOffersTheCoversAgain()
    {
        BuildScene();
        ChooseCoverAndShoot(CoverPhotoID.CS_Cover_01);
        Assert.Equal(3, Shots().Length);

        Get<CSRestartSingal>().Dispatch();
        Frames(2);

        Assert.Empty(Shots());
        Assert.All(m_Scene.GetComponentsInChildren<CoverShootPhotoView>(), v => Assert.False(v.Photo.gameObject.activeSelf));
        Assert.NotNull(ShootKit.Popup("cover_start"));
    }

    [Fact]
    public void LockedCoverShootOffersTheCoversOnlyOnceBought()
    {
        BuildScene(false);
        Assert.Null(ShootKit.Popup("cover_start"));

        Get<OnPopupClosedSingnal>().Dispatch("store");
        Assert.Null(ShootKit.Popup("cover_start"));

        ShootKit.Buy(GameProductID.CoverShoot);
        Get<OnPopupClosedSingnal>().Dispatch("store");
        Assert.NotNull(ShootKit.Popup("cover_start"));
    }

    [Fact]
    public void SaveImageKeepsEveryPictureAndReportsAMissingOne()
    {
        string shot = Path.Combine(Application.persistentDataPath, "shot.png");
        File.WriteAllBytes(shot, new byte[] { 1, 2, 3 });
        var results = new System.Collections.Generic.List<bool>();

        Get<SaveImageSignal>().Dispatch(shot, results.Add);
        Get<SaveImageSignal>().Dispatch(shot, results.Add);
        Get<SaveImageSignal>().Dispatch(shot + ".missing", results.Add);

        Assert.Equal(new[] { true, true, false }, results);
        Assert.Equal(2, ShootKit.Pictures().Length);
    }
}
