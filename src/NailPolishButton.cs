/*
 * Paints polish onto nails with a tool sprite that follows the drag. Each drag builds one pattern
 * from the item's texture. Every move event paints that pattern through the finger's paint kit, at
 * the texture coordinate hit under the tool's paint point.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;

public class NailPolishButton : NailItemButton {
   
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_Tool;
    [SerializeField]
    private Transform m_PaintTrans;
    [SerializeField]
    private Transform m_DragPos;
    [SerializeField]
    private Transform m_DefaultPos;
    private CocoMakeupPattern m_Parttern;

    private bool m_IsGuided = false;

    protected override void Init ()
    {
        base.Init ();
        // Polish with texture index 1 uses a fixed icon sprite instead of its data icon path.
        if (m_Data.category == NailCategory.Polish && m_Data.texture_index == 1) {
            m_Icon.SetSprite ("pattern_000",true);         
        } else {
            m_Icon.SetSprite (m_Data.GetIconPath(), false); 
        }
        m_Tool.SetSprite (m_Data.GetToolPath (), false);
    }


    /// <summary>
    /// Swaps the icon for the tool and builds the pattern once, so every move event in this drag
    /// reuses it.
    /// </summary>
    protected override void OnItemDragStart ()
    {
        base.OnItemDragStart ();
        m_Icon.gameObject.SetActive (false);
        m_Tool.transform.parent.gameObject.SetActive (true);
        m_Tool.transform.parent.localPosition = m_DragPos.localPosition;

        Texture2D tex = Resources.Load<Texture2D> (NailCategoryExtensions.GetTexturePath(m_Data.category,m_Data.texture_index));
        m_Parttern = new CocoMakeupPattern(tex,CocoMakeupPattern.FillMode.CanvasArea);

        m_IsGuided = false;
    }
    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        if (m_DefaultDragType != CurMoveType)
        {
            return;
        }
        // There is no same-texture guard, so painting repeats on every move event. Only the first
        // nail whose mesh is hit gets painted, and IsPatterned marks it for the clear button's
        // polish removal.
        NailItemTag[] items = m_NailControl.GetItems (NailCategory.Shape);
        foreach (var item in items) {
            Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            RaycastHit hit = CCCollider.GetColliderHit(item.ItemMeshCollider ,pos);
            CCPaintOneKit kit = m_NailControl.GetPainKit (item.index);
            if (hit.collider != null)
            {
                kit.IsEraseMode = false;
                kit.CurrentPattern = m_Parttern;
                kit.Paint (hit.textureCoord);
                item.IsPatterned = true;
                m_IsUsed = true;
                // The guide is hidden only at the first successful stroke of a drag.
                if (!m_IsGuided)
                {
                    m_IsGuided = true;
                    m_GuideContorl.HideGuide(m_Data.category);
                }
                break;
            }
         
        }

    }

    /// <summary>
    /// Restores the icon and parks the tool at its default position.
    /// </summary>
    public override void MoveBackFinish ()
    {
        base.MoveBackFinish ();
        m_Icon.gameObject.SetActive (true);
        m_Tool.transform.parent.gameObject.SetActive (false);
        m_Tool.transform.parent.localPosition = m_DefaultPos.localPosition;

    }
}
