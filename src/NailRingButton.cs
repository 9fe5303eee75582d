/*
 * Puts the chosen ring on one finger of both hands while dragging. The left-hand ring target under
 * the pointer supplies index i, and the matching right-hand ring root is i+5.
 */
using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class NailRingButton : NailItemButton {
 

    [SerializeField]
    private Image m_Icon;
    protected override void Init ()
    {
        base.Init ();
        m_Icon.SetSprite(m_Data.GetIconPath(), false);
    }
    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        if (m_DefaultDragType != CurMoveType)
        {
            return;
        }
        NailItemTag colider = m_ColliderControl.GetTouchItem (NailCategory.Ring, UnityEngine.Input.mousePosition);
        AddItem (colider);
    }
    private void AddItem(NailItemTag colider)
    {
        if (colider == null)
        {
            return;
        }
        if (colider.texture_index == m_Data.texture_index)
        {
            return;
        }
        m_IsUsed = true;
        colider.texture_index = m_Data.texture_index;;

        // The first ring goes under the target's parent, which is the ring bone itself, and the
        // second goes on the right-hand bone. Example: index 2 uses ring_02 and ring_07, both on
        // Finger1.
        NailItemTag curColider = NailItemTag.CreateItemTag (NailCategory.Ring, colider.index, m_Data.texture_index,colider.transform.parent);
        int toIndex = colider.index+5;

        Transform parent = m_ColliderControl.GetRingRoot (toIndex);

        NailItemTag toColider = NailItemTag.CreateItemTag (NailCategory.Ring, toIndex, m_Data.texture_index, parent);

        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (colider.transform.position);

        CCSound.Play(GameAudioType.Nail_Replace);


        // Each ring replaces any item already held in its slot by the nail control.
        m_NailControl.RemoveItem(curColider.category,curColider.index);
        m_NailControl.AddItem (curColider);
        m_NailControl.RemoveItem(toColider.category,toColider.index);
        m_NailControl.AddItem (toColider);

    }
}
