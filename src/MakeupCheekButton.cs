/*
 * Item button for drag-to-paint tools such as the cheek brush. Dragging selects the item, tilts
 * the tool icon and holds the character in a looping standby pose. Each move dispatches the tool
 * tip's screen position through MakeupPaintSignal. Releasing the tool ends the stroke, clears the
 * selection and restores normal animation switching.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MakeupCheekButton : MakeupItemButton
{
    [SerializeField]
    private Image m_BgIcon;

    [SerializeField]
    private Transform m_PaintTrans;

    [SerializeField]
    private Transform m_StandbyAngle;

    [SerializeField]
    private Transform m_MoveAngle;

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
            // Logs and continues, so a missing image reference fails in the SetSprite call that
            // follows.
            Debug.LogError("m_BgIcon = bull");
        }

        CCLoad.SetSprite(m_BgIcon, m_Data.iconPath);
        // The cast requires the item data to be a MakeupItemData_Tool or subclass. Cheek items in
        // MakeupData are built as MakeupItemData_ToolColor, which meets this.
        CCLoad.SetSprite(m_MoveTrans.GetComponentInChildren<Image>(), ((MakeupItemData_Tool)m_Data).ToolPath);
		m_UICamera = GameMainController.UICamera;
	}

	protected override void OnDragIconStart()
	{
        base.OnDragIconStart();

		// Selecting the item at drag start makes the UI dispatch its data before any paint points
		// arrive.
		onItemClick(this);
        m_MoveTrans.transform.localEulerAngles = m_MoveAngle.localEulerAngles;
        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby_loop);
        // Auto switching is turned off so the idle rotation cannot replace the loop while the face
        // is being painted.
        m_Character.Animation.SetAutoSwithEnable(false);
    }

	protected override void OnDragIconMove(PointerEventData eventData)
	{
        base.OnDragIconMove(eventData);

		// m_PaintTrans marks the brush tip, and its world position is turned into a UI-camera
		// screen point on every drag move.
		m_PaintSignal.Dispatch(m_UICamera.WorldToScreenPoint(m_PaintTrans.position));
	}

	protected override void OnDragIconEnd(PointerEventData eventData)
	{
        base.OnDragIconEnd(eventData);
        
        // The payload is this button's GameObject name.
        m_PaintEndSignal.Dispatch(name);
        // Passing null makes the UI dispatch a null item and stop the guide.
        onItemClick(null);

        m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_standby);
        m_Character.Animation.SetAutoSwithEnable(true);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
        // Snaps the tool icon back to the resting marker's position and rotation after the return
        // move.
        m_MoveTrans.transform.position = m_StandbyAngle.position;
        m_MoveTrans.transform.localEulerAngles = m_StandbyAngle.localEulerAngles;
    }
}
