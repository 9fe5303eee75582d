/*
 * Runs the face-morph scene. It shows the main character with the veil hidden and a bride
 * animation, and lets the player spin her by dragging. Each item chosen in FaceMorphUIControl is
 * applied as a body morph and saved at once. The name label is filled from game data and updated
 * when the naming popup dispatches FaceMorphNameSignal. A first-time hand guide points at the name
 * until the name button is pressed, and the next button leads to the map.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TabTale.Plugins.StrangeIoC.scripts.fw.mvcs.implementations;
using TabTale.Zenmenia;

/// <summary>
/// Game face morph scene.
/// </summary>
public class GameFaceMorphScene : CCSceneBase
{
    #region Member

    // text name for character
    [SerializeField]
    private Text m_CharacterName;

    [SerializeField]
    private SceneNextButton m_NextButton;

    /// <summary>
    /// Rotation right after InitCharacter; an item click tweens the character back to it.
    /// </summary>
    private Vector3 mCharacterOriginAngle;

    private CCCharacterAnimation mAnim;

    private CCCharacterBody m_CharacterBody;
    private SkinnedMeshRenderer m_smrEyeBrow;
    private SkinnedMeshRenderer m_smrEyeColor;

    private Coroutine m_GuideCoroutine;
    #endregion

    #region Inject 

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public FaceMorphNameSignal m_NameSingal { get; set; }

    #endregion

    #region Override

    protected override void AddListeners()
    {
        dragGestureSignal.AddListener(OnSceneDrag);
        m_NameSingal.AddListener(SetCharacterName);
        base.AddListeners();
    }
    protected override void RemoveListeners()
    {
        dragGestureSignal.RemoveListener(OnSceneDrag);
        m_NameSingal.RemoveListener(SetCharacterName);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();

        InitCharacter();

        var ui = GetComponent<FaceMorphUIControl>();
        ui.onItemClick = OnItemClick;

        m_CharacterName.text = m_GameData.CharacterName;

        // guide for name
        if (GameMainController.Record.GetGuideEnable("first_guide_facemorph_name"))
        {
            // The guide is marked finished before it is shown, not after the player responds.
            GameMainController.Record.SetGuideFinished("first_guide_facemorph_name");
            m_GuideCoroutine = StartCoroutine(ShowNameGuide());
        }
    }

    protected override void PlayEnd()
    {
        // show the veil again and stop cross animation
        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Veil, true);
        mAnim.SetCrossEnable(false);
        base.PlayEnd();
    }
    #endregion

    #region Touch & Drag

    //拖动处理
    bool mIsRoating = false;

    bool m_NextGuided = false;

    /// <summary>
    /// Viewport area, x 0.1 to 0.7 and y 0.1 to 0.9, where a drag must start to rotate the
    /// character.
    /// </summary>
    Rect mRect = new Rect(0.1f, 0.1f, 0.6f, 0.8f);

    private void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // Stops actions running on the character before the drag takes over.
                CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);

                Vector3 point = Input.mousePosition;
                point = GameMainController.UICamera.ScreenToViewportPoint(point);
                // The flag is only set here and cleared in Ended, so it holds for the whole
                // gesture.
                mIsRoating |= mRect.Contains(point);

                break;
            case ContinuousGesturePhase.Updated:
                {
                    if (mIsRoating)
                    {
                        // Each unit of horizontal drag turns the character 0.3 degrees about Y
                        // against the drag, so a delta of 100 turns her -30 degrees.
                        m_CharacterManager.MainCharacter.transform.Rotate(0, -pDragGesture.DeltaMove.x * 0.3f, 0);
                    }
                    break;
                }

            case ContinuousGesturePhase.Ended:
                mIsRoating = false;
                break;
        }
    }
    #endregion

    #region Init

    void InitCharacter()
    {
        m_CharacterManager.MainCharacter.SetActive(true);
        m_CharacterManager.MainCharacter.transform.localEulerAngles = new Vector3(0, -7.7f, 0);
       
        mAnim = m_CharacterManager.MainCharacter.Animation;
        mAnim.SetAnimatorController("bride_makeup_animator");
        mAnim.SetAnimationData(new FaceMorphBrideAnimData());
        mAnim.SetAutoSwithEnable(true);
        mAnim.SwitchAnimation();
        mAnim.SetCrossEnable(true);

        // Read after the -7.7 degree yaw is set, so the item-click tween returns to that pose.
        mCharacterOriginAngle = m_CharacterManager.MainCharacter.transform.eulerAngles;

        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Veil, false);

        m_CharacterBody = m_CharacterManager.MainCharacter.Dress.body;

        m_smrEyeBrow = m_CharacterBody.EyeBlow.GetComponentInChildren<SkinnedMeshRenderer>();
        m_smrEyeColor = m_CharacterBody.Eye.GetComponentInChildren<SkinnedMeshRenderer>();

    }

    #endregion

    #region Handler

    void OnItemClick(FaceMorphItemButton button)
    {
        m_CharacterBody.Morph(button.type, button.index);
        // Each morph is saved with the character's dress right away.
        m_CharacterManager.SaveCharacterDress(m_CharacterManager.MainCharacter);

        LeanTween.rotate(m_CharacterManager.MainCharacter.gameObject, mCharacterOriginAngle, 0.3f);

        // Only the first item click plays the next button's show effect.
        if (!m_NextGuided)
        {
            m_NextGuided = true;
            m_NextButton.PlayShowEffect();
        }
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        if (button.ButtonID == GameButtonID.Morph_Name)
        {
            m_MainController.ShowPopup("FaceMorphNamePop");

            // Pressing the name button ends the looping guide and hides its hand.
            if (m_GuideCoroutine != null)
            {
                StopCoroutine(m_GuideCoroutine);
                m_GuideCoroutine = null;
                GameMainController.Guide.Hide();
            }
        }
        else if (button.ButtonID == GameButtonID.Scene_Next)
        {
            CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.Map);
            GameMainController.EnterScene(GameSceneID.Map);
        }
    }

    void SetCharacterName(string name)
    {
        m_GameData.CharacterName = name;
        m_CharacterName.text = m_GameData.CharacterName;
    }

    /// <summary>
    /// After one second, shows a hand on the name label for 2.5 seconds, hides it for 5 seconds,
    /// and repeats until OnButtonClick stops it.
    /// </summary>
    IEnumerator ShowNameGuide()
    {
        yield return new WaitForSeconds(1);

        while (true)
        {
            GameMainController.Guide.ShowHandClick(m_CharacterName.transform.position);
            yield return new WaitForSeconds(2.5f);
            GameMainController.Guide.Hide();
            yield return new WaitForSeconds(5);
        }
    }
    #endregion
}
