/*
 * Swaps the shape of the nail under the pointer for this button's shape while dragging.
 */
using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

public class NailShapeButton : NailItemButton {
   

    [SerializeField]
    private Image m_Icon;
    protected override void Init ()
    {
        base.Init ();
        m_Icon.SetSprite(m_Data.GetIconPath(),true);
    }
    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        if (m_DefaultDragType != CurMoveType)
        {
            return;
        }
        NailItemTag colider = m_ColliderControl.GetTouchItem (NailCategory.Shape, UnityEngine.Input.mousePosition);
        AddItem (colider);
    }
    /// <summary>
    /// The shape item is rebuilt rather than edited. The old item's materials are read before it is
    /// removed and copied onto the new one, so painted polish survives. IsPatterned carries over
    /// too, and BindDress attaches the new object to the character before it replaces the old one.
    /// </summary>
    private void AddItem(NailItemTag collider)
    {
        if (collider == null)
        {
            return;
        }
        // An unchanged texture index returns early, so holding over the same nail does nothing
        // after the first swap.
        if (collider.texture_index == m_Data.texture_index)
        {
            return;
        }
        m_IsUsed = true;
        collider.texture_index = m_Data.texture_index;


        NailItemTag itemTag = m_NailControl.GetItem (collider.category,collider.index);
        Material[] mat = itemTag.GetComponentInChildren<SkinnedMeshRenderer>().materials;
        NailItemTag curItemTag = NailItemTag.CreateItemTag (NailCategory.Shape, collider.index, m_Data.texture_index, m_NailControl.transform);
        curItemTag.GetComponentInChildren<SkinnedMeshRenderer>().materials = mat;
        m_Character.Dress.BindDress (curItemTag.gameObject);
        curItemTag.IsPatterned = itemTag.IsPatterned;
        m_NailControl.RemoveItem(collider.category, collider.index);
        m_NailControl.AddItem (curItemTag);

        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (collider.transform.position);

        CCSound.Play(GameAudioType.Nail_Replace);
    }
}
