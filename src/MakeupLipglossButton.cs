/*
 * Lip gloss button. The item icon shows on both the background image and a child of the dragged
 * transform, and the tool sprite shows on the drag icon. Starting a drag hides that child, tilts
 * the tool and loops the standby clip with auto switching off. Each move sends the tool tip's
 * screen position through the paint signal. Release sends paint end with this object's name and
 * plays standby. After moving back, the tool sits at a fixed local offset, the child is shown
 * again and the background fill returns to full.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

///<summary>
///化妆道具－唇彩按钮
///</summary>
public class MakeupLipglossButton : MakeupItemButton
{
    [SerializeField] private Transform m_PaintTrans;
    [SerializeField] private Transform m_StandbyAngle;
    [SerializeField] private Image m_BgImage;
    [SerializeField] private Image m_DragIcon;
    [SerializeField] private Transform m_MoveAngle;
    [SerializeField] private GameObject m_Shadow;
    [SerializeField] private GameObject moveTransChild;
    private Camera m_UICamera;

    [Inject]
    public MakeupPaintSignal m_PaintSignal { get; set; }
    [Inject]
    public MakeupPaintEndSignal m_PaintEndSignal { get; set; }

    protected override void Init()
    {

        base.Init();
        if (m_BgImage == null)
        {
            Debug.LogError("m_BgIcon = bull");
        }
        CCLoad.SetSprite(m_BgImage, m_Data.iconPath,true);
        CCLoad.SetSprite(moveTransChild.GetComponent<Image>(), m_Data.iconPath,true);
        // Relies on the item data being a MakeupItemData_Tool; with any other type the as-cast
        // yields null and reading ToolPath throws.
        CCLoad.SetSprite(m_DragIcon, (m_Data as MakeupItemData_Tool).ToolPath,true);
        m_UICamera = GameMainController.UICamera;
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        onItemClick(this);
        moveTransChild.SetActive(false);
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby_loop);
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

        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
        m_Character.Animation.SetAutoSwithEnable(true);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        // A fixed local offset of 92.2 on x, where the other buttons use the standby transform's
        // world position.
        m_MoveTrans.transform.localPosition = new Vector3(92.2f,0,0);
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
        moveTransChild.SetActive(true);
        m_BgImage.fillAmount = 1;
    }
}
