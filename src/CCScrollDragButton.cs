using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A drag button inside a CCScrollControl list. The first move of a drag decides what it does:
/// along the list's scroll axis it scrolls the list, along the button's own drag axis
/// (m_DefaultDragType) it lifts m_DragTransform out of the list into the list's DragRoot and drags
/// it. A button that may not move out (m_EnableMove off) only scrolls the list.
/// </summary>
public class CCScrollDragButton : CCDragButton
{
    // Pointer travel in pixels before a drag's direction counts.
    private const float MoveTypeThreshold = 5f;

    [SerializeField]
    protected DragMoveType m_DefaultDragType = DragMoveType.Horizontal;

    /// <summary>
    /// Whether the button may be dragged out of the list at all.
    /// </summary>
    [SerializeField]
    protected bool m_EnableMove = true;

    /// <summary>
    /// Whether the lifted button follows the pointer.
    /// </summary>
    [SerializeField]
    protected bool m_EnableSetPos = true;

    protected CCScrollControl m_ScrollView;

    /// <summary>
    /// What moves out of the list: the button itself unless a subclass picks a part of it.
    /// </summary>
    protected Transform m_DragTransform;

    /// <summary>
    /// Where m_DragTransform sits in the list, and its place among its siblings there.
    /// </summary>
    protected Transform m_StartParent;
    protected int startSiblingIndex;

    public DragMoveType CurMoveType { get; set; }

    /// <summary>
    /// Screen position where the current drag began.
    /// </summary>
    public Vector2 DragStartPos { get; protected set; }

    protected override void Start()
    {
        base.Start();
        m_ScrollView = GetComponentInParent<CCScrollControl>();
        m_DragTransform = transform;
        m_StartParent = transform.parent;
        CurMoveType = DragMoveType.None;
    }

    /// <summary>
    /// The axis the pointer has moved along since start, or None while it has hardly moved.
    /// </summary>
    protected DragMoveType GetMoveType(Vector2 start, Vector2 position)
    {
        Vector2 delta = position - start;
        if (delta.sqrMagnitude < MoveTypeThreshold * MoveTypeThreshold)
        {
            return DragMoveType.None;
        }
        return Mathf.Abs(delta.x) > Mathf.Abs(delta.y) ? DragMoveType.Horizontal : DragMoveType.Vertical;
    }

    /// <summary>
    /// Back to no drag: the next drag decides its direction again.
    /// </summary>
    protected void InitStatus()
    {
        CurMoveType = DragMoveType.None;
        InDrag = false;
    }

    /// <summary>
    /// Called once m_DragTransform has been lifted out of the list; it draws above the others in
    /// DragRoot.
    /// </summary>
    protected virtual void OnStartDarg()
    {
        m_DragTransform.SetAsLastSibling();
    }

    #region Drag
    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (InDrag) return;

        base.OnCCDragStart(eventData);
        CurMoveType = DragMoveType.None;
        DragStartPos = eventData.position;
        startSiblingIndex = GetSiblingIndex(m_DragTransform);
        if (!m_EnableMove && m_ScrollView != null)
        {
            m_ScrollView.OnDragStart(eventData);
        }
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (!InDrag) return;

        // Outside a list the button drags like any drag button.
        if (m_ScrollView == null)
        {
            base.OnCCDragMove(eventData);
            return;
        }
        if (!m_EnableMove)
        {
            m_ScrollView.OnDrag(eventData);
            return;
        }

        if (CurMoveType == DragMoveType.None)
        {
            CurMoveType = GetMoveType(DragStartPos, eventData.position);
            if (CurMoveType == DragMoveType.None)
            {
                return;
            }
            if (CurMoveType == m_ScrollView.DragType)
            {
                OnButtonPress(false);
                m_ScrollView.OnDragStart(eventData);
            }
            else if (CurMoveType == m_DefaultDragType)
            {
                m_DragTransform.SetParent(m_ScrollView.DragRoot.transform, true);
                OnStartDarg();
            }
        }
        else if (CurMoveType == m_DefaultDragType)
        {
            if (m_EnableSetPos)
            {
                m_DragTransform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
            }
        }
        else if (CurMoveType == m_ScrollView.DragType)
        {
            m_ScrollView.OnDrag(eventData);
        }
    }

    /// <summary>
    /// A lifted button goes back to its place in the list; a scroll hands its end to the list.
    /// </summary>
    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (!InDrag) return;

        bool scrolling = m_ScrollView != null && (!m_EnableMove || CurMoveType == m_ScrollView.DragType);
        if (scrolling)
        {
            m_ScrollView.OnDragEnd(eventData);
            InitStatus();
            m_MainCtrl.SetTouchEnable(true);
            OnButtonPress(false);
            return;
        }

        if (m_DragTransform.parent != m_StartParent)
        {
            m_DragTransform.SetParent(m_StartParent, true);
            m_DragTransform.SetSiblingIndex(startSiblingIndex);
        }
        CurMoveType = DragMoveType.None;
        // Moves the button back to where it was pressed, then turns touch back on.
        StopDrag();
    }
    #endregion

    private static int GetSiblingIndex(Transform trans)
    {
        Transform parent = trans.parent;
        if (parent == null)
        {
            return 0;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == trans)
            {
                return i;
            }
        }
        return 0;
    }
}
