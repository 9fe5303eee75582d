/*
 * Runs the cover shoot scene. Start poses the girl and a newly loaded boy at 0.6 scale, replaces
 * the girl's shadow, and indexes the photo views by id. Once loading finishes, the start popup
 * opens, and its selection signal triggers the talk sequence. Each photo button press flashes
 * white and fills the next slot in the order 01, 02, 03, moving the camera in after each of the
 * first two. The third shot opens the result popup. The restart signal clears the photos and
 * files, and PlayEnd undoes the scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSRestartSingal : strange.extensions.signal.impl.Signal { }

public class GameCoverShootSceneManager : CCSceneBase
{
    /// <summary>
    /// Assigned in Start, so Instance is null before then. CSResultPopup reads it in Awake.
    /// </summary>
    static GameCoverShootSceneManager _this;
    public static GameCoverShootSceneManager Instance
    {
        get
        {
            return _this;
        }
    }

    [Inject]
    public CSRestartSingal m_RestartSingal { get; set; }
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    [SerializeField] CSTalkControl m_Talk;
    [SerializeField] RectTransform m_Camera_White;
    string m_SavePath;

    Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict;
    CoverShootPhotoView m_CurShootView;
    CSCameraControl m_CameraControl;
    [SerializeField] GameObject m_CameraEffect;
    [SerializeField] GameObject m_ShotButton;
    [SerializeField] GameObject m_3DScene;
    SceneProcessData<CoverPhotoID> m_SceneProcessData;
    bool canPlayPose = false;
    List<CCAnimationData> m_PoseData;
    GameShadow gril_shadow;

    protected override void AddListeners()
    {
        base.AddListeners();
        m_RestartSingal.AddListener(RestartScene);
        m_SelectedSingal.AddListener(SetPhotoCover);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_RestartSingal.RemoveListener(RestartScene);
        m_SelectedSingal.RemoveListener(SetPhotoCover);
    }

    protected override void Start()
    {
        base.Start();

        _this = this;
        // Multi-touch stays off for this scene; PlayEnd turns it back on.
        Input.multiTouchEnabled = false;

        m_SceneProcessData = new SceneProcessData<CoverPhotoID>();

        m_CharacterManager.MainCharacter.Animation.SetAnimatorController("PartyEntrance_Girl_animator");
        canPlayPose = false;
        GameObject boygo = new GameObject("boy");

        CCCharacterControl boy = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, boygo.transform);
        boy.Animation.SetAnimatorController("PartyEntrance_Boy_animator");
        boy.InitShadow();
        boy.Shadow.OffsetY = 0;
        boy.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_07);
        m_CharacterManager.MainCharacter.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_07);

        m_CharacterManager.MainCharacter.transform.localScale = Vector3.one * 0.6f;
        boygo.transform.localScale = Vector3.one * 0.6f;


        // The manager and the boy are both pushed to local Z 1.593 (5 − 3.407). PlayEnd resets
        // only the manager to 0.
        m_CharacterManager.transform.SetLocal_Z( 5f - 3.407f);
        boygo.transform.SetLocal_Z(5f - 3.407f);


        // The built-in shadow is hidden and replaced by one that follows the main bone with
        // followY off. PlayEnd destroys the replacement and re-enables the original.
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(false);
        gril_shadow = GameShadow.Create(m_CharacterManager.MainCharacter.transform, m_CharacterManager.MainCharacter.transform.parent);
        gril_shadow.name = "Shadow";
        gril_shadow.SetScale(new Vector3(2, 1, 3));
        gril_shadow.ResetRootOffset();
        gril_shadow.SetFollowRootTrans(m_CharacterManager.MainCharacter.Bone.MainBone.transform);
        gril_shadow.RootOffset = new Vector3(0.02f, 0, 0);
        gril_shadow.followY = false;

        m_CameraControl = GetComponentInChildren<CSCameraControl>();
        m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();
        CoverShootPhotoView[] list = GetComponentsInChildren<CoverShootPhotoView>();
        foreach (CoverShootPhotoView item in list)
        {
            m_ShotViewDict.Add(item.PhotoID, item);
        }
        // Highlights the first slot, since the first shot fills CS_Cover_01.
        m_ShotViewDict[CoverPhotoID.CS_Cover_01].SetSelectedEnable(true);

        GetComponentInChildren<CSCameraControl>().Init();
    }

    public override void OnLoadingFinished()
    {
        base.OnLoadingFinished();

        // Locked scenes skip the start popup. OnPopupClosed opens it later if the store unlocks
        // the scene.
        if(!m_SceneLocked)
        {
            m_MainController.ShowPopup("cover_start");
        }
    }

    /// <summary>
    /// Reverses the changes made in Start and deletes the temporary shot files.
    /// </summary>
    protected override void PlayEnd()
    {
        Destroy(gril_shadow.gameObject);

        base.PlayEnd();
        DeleteTempFile();
        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Bouquets, true);
        m_CharacterManager.MainCharacter.transform.localScale = Vector3.one;
        m_CharacterManager.MainCharacter.Shadow.gameObject.SetActive(true);
        m_CharacterManager.transform.SetLocal_Z(0);
        Input.multiTouchEnabled = true;
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.Photo_Photoshot:
                StartCoroutine(PhotoShot());
                break;
        }
    }

    /// <summary>
    /// Flashes the overlay white and fades its alpha back to 0 over 0.2 s. It then unmarks the
    /// current slot, advances to the next one and waits for its capture and fly-in. Camera step 1
    /// follows the first shot and step 2 follows the second. The third shot hides the shot button
    /// and opens the result popup.
    /// </summary>
    IEnumerator PhotoShot()
    {
        m_CameraEffect.SetActive(false);
        m_MainController.SetTouchEnable(false);

        LeanTween.color(m_Camera_White, Color.white, 0.1f);
        yield return new WaitForSeconds(0.1f);
        Color _color = new Color(1.0f, 1.0f, 1.0f, 0);
        LeanTween.color(m_Camera_White, _color, 0.1f);
        yield return new WaitForSeconds(0.1f);

        if (m_CurShootView != null)
        {
            m_CurShootView.SetSelectedEnable(false);
        }
        m_CurShootView = GetNextShootView();
        yield return StartCoroutine(m_CurShootView.TakeShoot());

        m_CameraEffect.SetActive(true);
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            m_CameraControl.MoveIn(1);

        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            m_CameraControl.MoveIn(2);
        }

        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03)
        {
            m_ShotButton.SetActive(false);
            m_MainController.ShowPopup("cover_result");

            canPlayPose = false;
        }

        m_SceneProcessData.AddFinished(m_CurShootView.PhotoID);
        // After the third shot, GetNextShootView wraps to CS_Cover_01, so the first slot is
        // highlighted again.
        GetNextShootView().SetSelectedEnable(true);
    }

    /// <summary>
    /// Cycles through the slots: null goes to 01, 01 to 02, 02 to 03, and 03 back to 01.
    /// </summary>
    CoverShootPhotoView GetNextShootView()
    {
        if (m_CurShootView == null)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }
        if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
        }
        else if (m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
        }
        else
        {
            return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
        }
    }

    public string GetPhotoPath(CoverPhotoID ID)
    {
        // The dictionary indexer throws for an id that has no view.
        return m_ShotViewDict[ID].SavePath;
    }

    public Sprite GetPhotoSprite(CoverPhotoID ID)
    {
        return m_ShotViewDict[ID].Photo.sprite;
    }

    /// <summary>
    /// Hides every photo, resets the camera to step 0 and reopens the start popup. m_CurShootView
    /// is kept, so after a full round the next shot wraps to 01.
    /// </summary>
    void RestartScene()
    {
        DeleteTempFile();

        foreach (KeyValuePair<CoverPhotoID, CoverShootPhotoView> keyValue in m_ShotViewDict)
        {
            keyValue.Value.Photo.gameObject.SetActive(false);
        }
        m_CameraControl.MoveIn(0);

        m_MainController.ShowPopup("cover_start");
    }

    void DeleteTempFile()
    {
        foreach (KeyValuePair<CoverPhotoID, CoverShootPhotoView> keyValue in m_ShotViewDict)
        {
            // File.Exists returns false for a null path, so slots that were never shot are
            // skipped.
            if (System.IO.File.Exists(keyValue.Value.SavePath))
            {
                System.IO.File.Delete(keyValue.Value.SavePath);
            }
        }
    }

    void SetPhotoCover(CoverPhotoID ID)
    {
        // The chosen id is not stored; this only enables posing and shows the talk after a 0.6 s
        // delay.
        canPlayPose = true;
        StartCoroutine(ShowButton());
    }

    protected override void OnPopupClosed(string popupkey)
    {
        base.OnPopupClosed(popupkey);

        // The lock state is read again after every popup closes, so an unlock from the store
        // reopens the start popup.
        m_SceneLocked = m_StoreData.IsCurSceneLock;
        if (popupkey == "store" && !m_SceneLocked)
        {
            m_MainController.ShowPopup("cover_start");
        }
    }

    IEnumerator ShowButton()
    {
        yield return new WaitForSeconds(0.6f);
        yield return StartCoroutine(m_Talk.Show());
    }

    public void OnPlayAnimation(CCAnimationData data)
    {
    }
}
