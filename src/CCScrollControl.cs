using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A scroll list of buttons: the ScrollRect, the grid that holds the buttons, and the root that a
/// button dragged out of the list is lifted into so it draws above the list. Buttons in the list
/// catch the pointer themselves, so a drag along the scroll axis is handed on here through
/// OnDragStart, OnDrag and OnDragEnd.
/// </summary>
public class CCScrollControl : MonoBehaviour
{
    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private GridLayoutGroup m_GridGroup;

    [SerializeField]
    private GameObject m_DragRoot;

    [SerializeField]
    private DragMoveType m_DragType = DragMoveType.Vertical;

    private Vector3 m_GridStartPos;

    public ScrollRect ScrollRect
    {
        get
        {
            if (m_ScrollRect == null)
            {
                m_ScrollRect = GetComponent<ScrollRect>();
            }
            return m_ScrollRect;
        }
    }

    public GridLayoutGroup GridGroup
    {
        get
        {
            if (m_GridGroup == null)
            {
                m_GridGroup = GetComponentInChildren<GridLayoutGroup>();
            }
            return m_GridGroup;
        }
    }

    /// <summary>
    /// Where dragged buttons go: the set root, or else the list's parent.
    /// </summary>
    public GameObject DragRoot
    {
        get
        {
            if (m_DragRoot == null)
            {
                m_DragRoot = transform.parent != null ? transform.parent.gameObject : gameObject;
            }
            return m_DragRoot;
        }
    }

    /// <summary>
    /// The axis the list scrolls along.
    /// </summary>
    public DragMoveType DragType
    {
        get { return m_DragType; }
    }

    /// <summary>
    /// True while a drag handed on by a button scrolls the list.
    /// </summary>
    public bool InDrag { get; set; }

    void Awake()
    {
        if (GridGroup != null)
        {
            m_GridStartPos = GridGroup.transform.localPosition;
        }
    }

    #region Content
    /// <summary>
    /// Sizes the grid to hold its active buttons, so the list scrolls over all of them: as many
    /// cells fit across the grid as its width (height for a horizontal list) allows.
    /// </summary>
    public void InitSize()
    {
        GridLayoutGroup grid = GridGroup;
        RectTransform rectTrans = grid.GetComponent<RectTransform>();
        int count = 0;
        foreach (Transform child in grid.transform)
        {
            if (child.gameObject.activeSelf)
            {
                count++;
            }
        }
        RectOffset padding = grid.padding;
        Vector2 cell = grid.cellSize;
        Vector2 spacing = grid.spacing;
        if (m_DragType == DragMoveType.Horizontal)
        {
            int rows = FitCount(rectTrans.GetHeight() - padding.top - padding.bottom, cell.y, spacing.y);
            int columns = (count + rows - 1) / rows;
            rectTrans.SetWidth(padding.left + padding.right + Length(columns, cell.x, spacing.x));
        }
        else
        {
            int columns = FitCount(rectTrans.GetWidth() - padding.left - padding.right, cell.x, spacing.x);
            int rows = (count + columns - 1) / columns;
            rectTrans.SetHeight(padding.top + padding.bottom + Length(rows, cell.y, spacing.y));
        }
    }

    // How many cells fit in the space, at least one.
    private static int FitCount(float space, float cell, float spacing)
    {
        if (cell + spacing <= 0f)
        {
            return 1;
        }
        return Mathf.Max(1, (int)((space + spacing) / (cell + spacing)));
    }

    // Length of count cells with spacing between them.
    private static float Length(int count, float cell, float spacing)
    {
        if (count <= 0)
        {
            return 0f;
        }
        return count * cell + (count - 1) * spacing;
    }

    /// <summary>
    /// Removes every button and puts the list back at its start. The grid stays off until
    /// SetGridEnable(true), so the new buttons are laid out once, together.
    /// </summary>
    public void Clear()
    {
        GridLayoutGroup grid = GridGroup;
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        LeanTween.cancel(grid.gameObject);
        grid.transform.localPosition = m_GridStartPos;
        ScrollRect.velocity = Vector2.zero;
        InDrag = false;
        SetGridEnable(false);
    }

    public void SetGridEnable(bool enable)
    {
        GridGroup.enabled = enable;
    }
    #endregion

    #region Drag handed on by a button
    public void OnDragStart(PointerEventData eventData)
    {
        InDrag = true;
        if (eventData != null)
        {
            ScrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData != null)
        {
            ScrollRect.OnDrag(eventData);
        }
    }

    public void OnDragEnd(PointerEventData eventData)
    {
        if (eventData != null)
        {
            ScrollRect.OnEndDrag(eventData);
        }
        InDrag = false;
    }
    #endregion
}
