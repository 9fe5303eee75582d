/*
 * Builds the cover shoot scene by hand from the scene kit, setting each serialized field by name,
 * and tests its flow. The player chooses a cover on the start popup, takes three shots, then picks
 * one on the result popup and saves it before the scene moves to the prom entrance. Other tests
 * cover the restart signal, the locked (not bought) case and the save-image signal. ShootKit holds
 * the helpers the entrance tests also use. Shots are shot_*.png files in the temporary cache, and
 * saved pictures go to a Pictures folder under the persistent data path.
 */
using System;
using System.IO;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the cover shoot and the prom entrance add to the scene kit: buttons that play a particle,
/// the popups shown, and the pictures saved.
/// </summary>
internal static class ShootKit
{
    public static T Button<T>(GameObject parent, GameButtonID id) where T : CCButton
    {
        // Each button gets a ParticleSystem child named "Particle", so buttons that play a
        // particle have one to play.
        T button = SceneKit.Button<T>(parent, id);
        SceneKit.Child<ParticleSystem>(button.gameObject, "Particle");
        return button;
    }

    public static string[] Pictures()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Pictures");
        // An empty array is returned when the folder does not exist, so a count is valid before
        // anything has been saved.
        return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
    }

    public static Transform Popup(string name)
    {
        ModalsCanvas canvas = UnityEngine.Object.FindObjectOfType<ModalsCanvas>();
        // Transform.Find with a plain name searches only direct children. Null means either no
        // modals canvas exists or no popup of that name is open, and the tests read null as "not
        // showing".
        return canvas == null ? null : canvas.transform.Find(name);
    }
}

public class CoverShootTests : GameTest
{
    private GameCoverShootSceneManager m_Scene;
    private CCButton m_ShotButton;
    private MeshRenderer m_Background;

    /// <summary>
    /// With bought left true, CoverShoot is bought before the scene opens; passing false leaves the
    /// scene locked.
    /// </summary>
    private void BuildScene(bool bought = true)
    {
        SceneKit.RegisterCharacters();
        SceneKit.Transition();

        CSStartPopup startPopup = SceneKit.Prefab<CSStartPopup>("cover_start");
        GameObject start = startPopup.gameObject;
        SceneKit.Set(startPopup, "m_Character", SceneKit.Child(start, "Character"));
        SceneKit.Set(startPopup, "m_Talk", SceneKit.Child(start, "Talk"));
        SceneKit.Set(startPopup, "m_Bottom", SceneKit.Child(start, "Bottom"));

        CSResultPopup resultPopup = SceneKit.Prefab<CSResultPopup>("cover_result");
        GameObject result = resultPopup.gameObject;
        resultPopup.m_Character = SceneKit.Child(result, "Character");
        resultPopup.mPeopleTalk = SceneKit.Child(result, "Talk");
        resultPopup.mBtnOk = ShootKit.Button<SceneNextButton>(result, GameButtonID.CS_Result_OK);
        resultPopup.mBtnSave = ShootKit.Button<CCButton>(result, GameButtonID.CS_Result_Save).gameObject;
        SceneKit.Set(resultPopup, "m_SceneNext", ShootKit.Button<SceneNextButton>(result, GameButtonID.Scene_Next));
        SceneKit.Set(resultPopup, "m_BtnClose", ShootKit.Button<CCButton>(result, GameButtonID.CS_Result_Close).gameObject);
        GameObject low = SceneKit.Child(result, "Low");
        SceneKit.Set(resultPopup, "m_Root_Low", low.transform);
        SceneKit.Set(resultPopup, "m_Root_High", SceneKit.Child(result, "High").transform);

        // The scene manager's object is the root everything else hangs under. It is opened only at
        // the end by SceneKit.Open, after every field has been set.
        m_Scene = SceneKit.Asleep<GameCoverShootSceneManager>(null, "CoverShoot");
        GameObject root = m_Scene.gameObject;
        CSCameraControl cameraControl = SceneKit.Cameras(root).gameObject.AddComponent<CSCameraControl>();

        GameObject cover = SceneKit.Child(root, "Cover");
        CSCoverControl coverControl = cover.AddComponent<CSCoverControl>();
        m_Background = SceneKit.Child<MeshRenderer>(cover, "Background");
        SceneKit.Set(coverControl, "m_Nomal_Bg", SceneKit.Child(cover, "NormalBg"));
        SceneKit.Set(coverControl, "m_SelectedCover", SceneKit.Child<Image>(cover, "SelectedCover"));
        SceneKit.Set(coverControl, "m_SelectedText", SceneKit.Child<Image>(cover, "SelectedText"));
        SceneKit.Set(coverControl, "m_BgMeshRenderer", m_Background);

        // The arrays hold three entries and are indexed by each CoverPhotoID value, so the enum
        // values must lie in 0..2.
        Sprite[] covers = new Sprite[3];
        Sprite[] texts = new Sprite[3];
        Transform[] cameraEnds = new Transform[3];
        foreach (CoverPhotoID id in Enum.GetValues(typeof(CoverPhotoID)))
        {
            int i = (int)id;
            // Sprites are named cover_0 to cover_2 by enum value. The first test expects
            // CS_Cover_02 to show cover_1, so CS_Cover_02 has the value 1.
            covers[i] = Resources.Load<Sprite>("cover_" + i);
            texts[i] = Resources.Load<Sprite>("cover_text_" + i);
            cameraEnds[i] = SceneKit.Child(root, "CameraEnd" + i).transform;
            // The camera ends sit at z = -5 + i, which gives -5, -4 and -3 for the three covers.
            cameraEnds[i].position = new Vector3(0, 1, -5 + i);

            // Each cover gets one item on the start popup, one result item under Low and one photo
            // view under the root.
            SceneKit.Set(ShootKit.Button<CSStartItem>(start, GameButtonID.None), "m_PhotoID", id);

            CSResultItem item = ShootKit.Button<CSResultItem>(low, GameButtonID.None);
            SceneKit.Set(item, "m_PhotoID", id);
            SceneKit.Set(item, "m_Selected", SceneKit.Child(item.gameObject, "Selected"));
            SceneKit.Set(item, "m_Normal", SceneKit.Child(item.gameObject, "Normal"));
            SceneKit.Set(item, "m_Photo", SceneKit.Child<Image>(item.gameObject, "Photo"));

            GameObject photo = SceneKit.Child(root, "Photo" + i);
            CoverShootPhotoView view = photo.AddComponent<CoverShootPhotoView>();
            SceneKit.Set(view, "m_PhotoID", id);
            SceneKit.Set(view, "m_Selected", SceneKit.Child(photo, "Selected"));
            SceneKit.Set(view, "m_Photo", SceneKit.Child<Image>(photo, "Picture"));
            SceneKit.Child<ParticleSystem>(photo, "Particle");
        }
        SceneKit.Set(coverControl, "m_PhotoCoverArray", covers);
        SceneKit.Set(coverControl, "m_CoverText", texts);
        SceneKit.Set(cameraControl, "m_CameraTransform", cameraEnds);

        CSTalkControl talk = SceneKit.Child<CSTalkControl>(root, "Talk");
        SceneKit.Set(talk, "m_Talk", SceneKit.Child(talk.gameObject, "Bubble"));
        SceneKit.Set(m_Scene, "m_Talk", talk);
        SceneKit.Set(m_Scene, "m_Camera_White", SceneKit.Child<RectTransform>(root, "White"));
        SceneKit.Set(m_Scene, "m_CameraEffect", SceneKit.Child(root, "CameraEffect"));
        m_ShotButton = ShootKit.Button<CCButton>(root, GameButtonID.Photo_Photoshot);
        SceneKit.Set(m_Scene, "m_ShotButton", m_ShotButton.gameObject);

        if (bought)
        {
            // Buying before SceneKit.Open makes the start popup appear as the scene opens.
            SceneKit.Buy(GameProductID.CoverShoot);
        }
        SceneKit.Open(GameSceneID.CoverShoot, root);
    }

    private string[] Shots()
    {
        return Directory.GetFiles(Application.temporaryCachePath, "shot_*.png");
    }

    private void ChooseCoverAndShoot(CoverPhotoID cover)
    {
        // Waits 60 frames for the start popup, clicks the item for the chosen cover, then clicks
        // the shot button three times, waiting 60 frames after each click.
        Frames(60);
        CSStartItem item = Array.Find(ShootKit.Popup("cover_start").GetComponentsInChildren<CSStartItem>(), i => i.PhotoID == cover);
        SceneKit.Click(item);
        Frames(60);
        for (int i = 0; i < 3; i++)
        {
            SceneKit.Click(m_ShotButton);
            Frames(60);
        }
    }

    [Fact]
    public void ChosenCoverIsShotThreeTimesAndThePickedShotIsSavedBeforeLeaving()
    {
        BuildScene();
        ChooseCoverAndShoot(CoverPhotoID.CS_Cover_02);

        Assert.Null(ShootKit.Popup("cover_start"));
        // The background must show the chosen cover's sprite texture; three shot files must exist
        // and the result popup must be open.
        Assert.Equal(Resources.Load<Sprite>("cover_1").texture, m_Background.material.GetTexture("_MainTex"));
        Assert.Equal(3, Shots().Length);
        Transform result = ShootKit.Popup("cover_result");
        Assert.NotNull(result);
        Frames(60);

        CSResultItem first = Array.Find(result.GetComponentsInChildren<CSResultItem>(), i => i.PhotoID == CoverPhotoID.CS_Cover_01);
        SceneKit.Click(first);
        SceneKit.Click(result, GameButtonID.CS_Result_OK);
        Frames(60);
        // The picked shot's name is read after OK and before Save. The saved picture must start
        // with that name followed by "_".
        string picked = Path.GetFileNameWithoutExtension(m_Scene.GetPhotoPath(CoverPhotoID.CS_Cover_01));
        SceneKit.Click(result, GameButtonID.CS_Result_Save);
        Frames(60);

        string[] saved = ShootKit.Pictures();
        Assert.Single(saved);
        Assert.StartsWith(picked + "_", Path.GetFileName(saved[0]));
        // Saving moves the game to PartyEntrance and deletes all the shot files.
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
        // Two frames after the restart signal, the shots are gone, every photo view's picture is
        // hidden and the start popup is offered again.
        Frames(2);

        Assert.Empty(Shots());
        Assert.All(m_Scene.GetComponentsInChildren<CoverShootPhotoView>(), v => Assert.False(v.Photo.gameObject.activeSelf));
        Assert.NotNull(ShootKit.Popup("cover_start"));
    }

    [Fact]
    public void LockedCoverShootOffersTheCoversOnlyOnceBought()
    {
        BuildScene(false);
        // While unbought, the start popup does not appear, and closing the store does not bring it
        // up.
        Assert.Null(ShootKit.Popup("cover_start"));

        Get<OnPopupClosedSingnal>().Dispatch("store");
        Assert.Null(ShootKit.Popup("cover_start"));

        SceneKit.Buy(GameProductID.CoverShoot);
        // Once the product is bought, closing the store brings up the start popup.
        Get<OnPopupClosedSingnal>().Dispatch("store");
        Assert.NotNull(ShootKit.Popup("cover_start"));
    }

    [Fact]
    public void SaveImageKeepsEveryPictureAndReportsAMissingOne()
    {
        string shot = Path.Combine(Application.persistentDataPath, "shot.png");
        File.WriteAllBytes(shot, new byte[] { 1, 2, 3 });
        var results = new System.Collections.Generic.List<bool>();

        // Saving the same file twice reports true both times and keeps two pictures, so the second
        // save does not overwrite the first. A missing file reports false and adds nothing.
        Get<SaveImageSignal>().Dispatch(shot, results.Add);
        Get<SaveImageSignal>().Dispatch(shot, results.Add);
        Get<SaveImageSignal>().Dispatch(shot + ".missing", results.Add);

        Assert.Equal(new[] { true, true, false }, results);
        Assert.Equal(2, ShootKit.Pictures().Length);
    }
}
