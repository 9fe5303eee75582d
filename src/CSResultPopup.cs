/*
 * Shows the three captured cover photos, lets the player pick one, then offers to save it and move
 * on. Awake collects the child result items into a dictionary by photo id, loads each sprite from
 * the scene manager, starts each item at local Y 768 and preselects CS_Cover_03 by raising it
 * under m_Root_High at 1.2 scale. Start plays the entry animation, and clicks on items move the
 * highlight between the low and high roots. The OK button then runs showSelectEffect, which clears
 * the unselected photos and reveals the save and next buttons. Save and next both lead to
 * PartyEntrance, while back and close lead to Map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSResultPopup : CCPopupView
{
    [Inject] public SaveImageSignal m_SavePhotoSingal { get; set; }
    [Inject]public CSRestartSingal m_RestartSingal { get; set; }

    /// <summary>
    /// Keyed by each item's PhotoID, so Add throws on a duplicate id. showAppear indexes
    /// CS_Cover_01, 02 and 03 directly, so the hierarchy must contain an item for each of those
    /// ids.
    /// </summary>
    Dictionary<CoverPhotoID, CSResultItem> m_PhotoViewDict;
    /// <summary>
    /// The item currently raised under m_Root_High. Awake sets it only when a CS_Cover_03 item
    /// exists, and OnPhotoClick and showSelectEffect use it without checking for null.
    /// </summary>
    CSResultItem m_SelectedItem;

    public GameObject m_Character;
    public GameObject mPeopleTalk;
    public SceneNextButton mBtnOk;
    public GameObject mBtnSave;

    [SerializeField] SceneNextButton m_SceneNext;
    [SerializeField] GameObject m_BtnClose;
    [SerializeField] Transform m_Root_Low;
    [SerializeField] Transform m_Root_High;

    protected override void Awake()
    {
        base.Awake();

        CCPosition.SetLocal_X(m_Character.transform, -100);
        m_Character.SetActive(false);
        mPeopleTalk.transform.localScale = Vector3.zero;

        m_PhotoViewDict = new Dictionary<CoverPhotoID, CSResultItem>();
        CSResultItem[] list = GetComponentsInChildren<CSResultItem>();
        foreach(CSResultItem item in list)
        {
            item.onPhotoClick = OnPhotoClick;
            m_PhotoViewDict.Add(item.PhotoID, item);

            // Local Y 768 is the start height for the drop-in in showAppear, and it is also where
            // showSelectEffect sends the unselected items back to.
            CCPosition.SetLocal_Y(item.transform, 768);
            // Reads the sprite from the scene manager's photo views, so the shots must already
            // have been taken. GameCoverShootSceneManager.Instance is only set in that manager's
            // Start.
            Sprite sprite = GameCoverShootSceneManager.Instance.GetPhotoSprite(item.PhotoID);
            item.SetSprite(sprite);

            if (item.PhotoID == CoverPhotoID.CS_Cover_03)
            {
                m_SelectedItem = item;
                m_SelectedItem.SetSelected(true);

                // Parenting under m_Root_High is what marks the raised item. OnPhotoClick moves it
                // back under m_Root_Low when another item is picked.
                m_SelectedItem.transform.parent = m_Root_High;
                m_SelectedItem.transform.localScale = Vector3.one * 1.2f;
            }
        }

        // All buttons start hidden. showAppear reveals OK, and showSelectEffect reveals save and
        // next.
        mBtnOk.gameObject.SetActive(false);
        mBtnSave.SetActive(false);
        m_SceneNext.gameObject.SetActive(false);
        m_BtnClose.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(showAppear());
    }

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    /// <summary>
    /// Touch stays off for the whole sequence. The three photos drop in 0.2 s apart (to local Y 50,
    /// 100 and 50), a 0.8 s wait lets the last one settle, the character slides to X 300 over 0.3
    /// s, and the talk bubble and OK button pop in. The particle loads 0.2 s later, so touch
    /// returns after about 1.7 s.
    /// </summary>
    IEnumerator showAppear()
    {
        m_MainCtrl.SetTouchEnable(false);

        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_01].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_02].gameObject, 100, 0.8f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        CCAction.MoveLocalY(m_PhotoViewDict[CoverPhotoID.CS_Cover_03].gameObject, 50, 0.8f, LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(0.8f);

        m_Character.SetActive(true);
        CCSound.Play(GameAudioType.Story_Move);
        LeanTween.moveLocalX(m_Character, 300, 0.3f);

        yield return new WaitForSeconds(0.3f);
        CCSound.Play(GameAudioType.Story_Scale);
        LeanTween.scale(mPeopleTalk, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
        mBtnOk.gameObject.SetActive(true);
        mBtnOk.Show();

        yield return new WaitForSeconds(0.2f);
        CCLoad.LoadGameObject("particle_getfree", mBtnOk.transform,true);
        CCSound.Play(GameAudioType.Gift_Open);
        m_MainCtrl.SetTouchEnable(true);
    }

    /// <summary>
    /// Runs when OK is pressed. It locks the selected item, hides the bubble and OK, and sends each
    /// other item up to 768 one every 0.2 s. Over 0.5 s it then slides the character back to X -100
    /// and moves the chosen photo to (0, 5, 0) at 1.6 scale with no rotation.
    /// </summary>
    IEnumerator showSelectEffect()
    {
        m_MainCtrl.SetTouchEnable(false);

        CCSound.Play(GameAudioType.Story_Scale);
        LeanTween.scale(mPeopleTalk, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack);
        mBtnOk.gameObject.SetActive(false);
        m_SelectedItem.SetEnable(false);

        foreach(KeyValuePair<CoverPhotoID, CSResultItem> keyValue in m_PhotoViewDict)
        {
            if (keyValue.Value != m_SelectedItem)
            {
                LeanTween.moveLocalY(keyValue.Value.gameObject, 768, 0.5f);
                yield return new WaitForSeconds(0.2f);
            }
        }

        CCSound.Play(GameAudioType.Story_Move);
        CCAction.ScaleTo(mPeopleTalk, Vector3.zero, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeOutBack);
        CCAction.MoveLocalX(m_Character.gameObject, -100, 0.2f, LeanTweenType.linear);
        CCAction.MoveLocal(m_SelectedItem.gameObject, new Vector3(0, 5.0f, 0), 0.5f, LeanTweenType.linear);
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.6f, 0.5f, LeanTweenType.linear);
        CCAction.RotateTo(m_SelectedItem.gameObject, new Vector3(0, 0, 0), 0.5f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.5f);
        // Plays only after the 0.5 s wait, so the burst appears at the photo's final position and
        // size.
        m_SelectedItem.GetComponentInChildren<ParticleSystem>().Play();

        mBtnSave.SetActive(true);
        mBtnSave.transform.localScale = Vector3.zero;
        LeanTween.scale(mBtnSave, Vector3.one, 0.2f);

        m_SceneNext.gameObject.SetActive(true);
        m_SceneNext.Show();
        m_SceneNext.PlayPingpong();
        m_SceneNext.PlayShowEffect();

        m_MainCtrl.SetTouchEnable(true);
    }

    /// <summary>
    /// Shrinks the old selection to 1.0 over 0.25 s and drops it to m_Root_Low, then grows the new
    /// one to 1.2 over 0.3 s under m_Root_High. Clicking the item that is already selected runs
    /// both halves on the same object, so it ends selected under the high root.
    /// </summary>
    void OnPhotoClick(CSResultItem item)
    {
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.0f, 0.25f, LeanTweenType.linear);
        m_SelectedItem.SetSelected(false);
        m_SelectedItem.transform.SetParent(m_Root_Low);

        m_SelectedItem = item;
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.2f, 0.3f, LeanTweenType.linear);
        m_SelectedItem.SetSelected(true);
        m_SelectedItem.transform.SetParent(m_Root_High);
    }

    /// <summary>
    /// Set while a save is in flight so a second Save press returns early. The save callback clears
    /// it again.
    /// </summary>
    bool issaveImage = false;
    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        switch (button.ButtonID)
        {
            case GameButtonID.CS_Result_OK:
                {
                    StartCoroutine(showSelectEffect());
                }
                break;
            case GameButtonID.CS_Result_Save:
                {
                    if (issaveImage)
                    {
                        return;
                    }
                    issaveImage = true;
                    // The path of the PNG that CoverShootPhotoView wrote to the temporary cache
                    // for the chosen id.
                    string path = GameCoverShootSceneManager.Instance.GetPhotoPath(m_SelectedItem.PhotoID);
                    // The callback enters PartyEntrance whatever value saved has, tagging the
                    // entry as From_Other. The Scene_Next case below tags it as From_Done_Click
                    // instead.
                    m_SavePhotoSingal.Dispatch(path, (bool saved) =>
                    {
                        CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.CoverShoot.GetFlurrySceneName());
                        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.PartyEntrance);
                        GameMainController.EnterScene(GameSceneID.PartyEntrance);
                        issaveImage = false;
                    });
                }
                break;
            case GameButtonID.Scene_Next:
                {
                    CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.CoverShoot.GetFlurrySceneName());
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                    GameMainController.EnterScene(GameSceneID.PartyEntrance);
                }
                break;
            case GameButtonID.Scene_Back:
                {
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
                    GameMainController.EnterScene(GameSceneID.Map);
                }
                break;
            case GameButtonID.CS_Result_Close:
                {
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
                    GameMainController.EnterScene(GameSceneID.Map);
                }
                break;
        }
    }

    /// <summary>
    /// The device back button behaves like Close: it goes to Map, then returns the base result.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
        GameMainController.EnterScene(GameSceneID.Map);
        return base.OnBackButtonPress();
    }
}
