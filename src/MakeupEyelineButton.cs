/*
 * Eyeline brush button. While dragged, the brush is tilted, the character's eyes close and auto
 * switching of animations is off. Each move sends the brush tip's screen position through the
 * paint signal. Release sends the paint end signal with this object's name, reopens the eyes and
 * re-enables auto switching. Once the button has moved back, the brush returns to its standby
 * pose.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

///<summary>
///化妆道具－眼线按钮
///</summary>
public class MakeupEyelineButton : MakeupItemButton
{
    [SerializeField] private Transform m_PaintTrans;
    [SerializeField] private Transform m_StandbyAngle;
    [SerializeField] private Transform m_MoveAngle;
    private Camera m_UICamera;

    [Inject]
    public MakeupPaintSignal m_PaintSignal { get; set; }

    [Inject]
    public MakeupPaintEndSignal m_PaintEndSignal { get; set; }

    protected override void Init()
    {
        base.Init();
        // The item icon goes straight onto the dragged image, with no separate background image.
        CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), m_Data.iconPath,true);
        m_UICamera = GameMainController.UICamera;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        onItemClick(this);
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_closeeyes);
        m_Character.Animation.SetAutoSwithEnable(false);

    }

    protected override void OnDragIconMove(PointerEventData eventData)
    {
        base.OnDragIconMove(eventData);
        // The tip transform is converted with the UI camera, so painting follows the brush tip
        // rather than the pointer.
        m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
    }
    protected override void OnDragIconEnd(PointerEventData eventData)
    {
        base.OnDragIconEnd(eventData);
        m_PaintEndSignal.Dispatch(this.transform.name);
        onItemClick(null);
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_openeyes);
        m_Character.Animation.SetAutoSwithEnable(true);
        MakeupAnimationData animData = (MakeupAnimationData)m_Character.Animation.SceneAnimData;
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        m_MoveTrans.transform.position = m_StandbyAngle.position;
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
    }
}
