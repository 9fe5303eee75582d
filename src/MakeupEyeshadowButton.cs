/*
 * Eyeshadow button. It shows the item icon on a background image and the tool sprite on the
 * dragged image. The drag cycle matches the eyeline brush: tilt, closed eyes, and the paint signal
 * with the tip's screen point on each move. On release it sends paint end and reopens the eyes,
 * and the standby pose is restored after moving back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

///<summary>
///化妆道具－眼影按钮
///</summary>
public class MakeupEyeshadowButton : MakeupItemButton
{
    [SerializeField] private Image m_BgIcon;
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
        if (m_BgIcon == null)
        {
            Debug.LogError("m_BgIcon = bull");
        }
        CCLoad.SetSprite(m_BgIcon, m_Data.iconPath,true);
        // Relies on the item data being a MakeupItemData_Tool; with any other type the as-cast
        // yields null and reading ToolPath throws.
        CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), (m_Data as MakeupItemData_Tool).ToolPath,true);
        m_UICamera = GameMainController.UICamera;
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        onItemClick(this);
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_closeeyes);
        m_Character.Animation.SetAutoSwithEnable(false);
    }

    protected override void OnDragIconMove(PointerEventData eventData)
    {
        base.OnDragIconMove(eventData);
        m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
    }
    protected override void OnDragIconEnd(PointerEventData eventData)
    {
        base.OnDragIconEnd(eventData);
        m_PaintEndSignal.Dispatch(this.transform.name);
        onItemClick(null);
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_openeyes);
        m_Character.Animation.SetAutoSwithEnable(true);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        m_MoveTrans.transform.position = m_StandbyAngle.position;
        // Overwrites the drag-start position that ButtonMoveBack just restored, using the standby
        // transform's position and angle.
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
    }
}
