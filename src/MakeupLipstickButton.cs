/*
 * Lipstick button. It puts the item icon on the dragged image. While dragged, it tilts the icon,
 * loops the standby clip with auto switching off and sends the tip's screen position through the
 * paint signal on every move. On release it sends paint end with this object's name, re-enables
 * auto switching and plays standby. Once moved back, it returns to the standby pose.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

///<summary>
///化妆道具－口红按钮
///</summary>
public class MakeupLipstickButton : MakeupItemButton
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
        CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), m_Data.iconPath,true);
        m_UICamera = GameMainController.UICamera;
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        onItemClick(this);
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby_loop);
        m_Character.Animation.SetAutoSwithEnable(false);
    }

    protected override void OnDragIconMove(PointerEventData eventData)
    {
        base.OnDragIconMove(eventData);
        // The screen point of m_PaintTrans through the UI camera, so painting follows the tool tip
        // rather than the finger.
        m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
    }
    protected override void OnDragIconEnd(PointerEventData eventData)
    {
        base.OnDragIconEnd(eventData);
        m_PaintEndSignal.Dispatch(this.transform.name);
        onItemClick(null);
        m_Character.Animation.SetAutoSwithEnable(true);
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        m_MoveTrans.transform.position = m_StandbyAngle.position;
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
    }
}
