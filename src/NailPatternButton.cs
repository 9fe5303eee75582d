/*
 * Places a pattern on the nail under the pointer while dragging, replacing that finger's pattern
 * item in the character's nail control.
 */
using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class NailPatternButton : NailItemButton {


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
        // Uses the raw mouse position rather than a tool tip to find the pattern target.
        NailItemTag colider = m_ColliderControl.GetTouchItem (NailCategory.Pattern, UnityEngine.Input.mousePosition);
        AddItem (colider);
    }
    private void AddItem(NailItemTag item)
    {
        if (item == null)
        {
            return;
        }
        // Skipping an unchanged texture index stops each move frame over the same nail from
        // rebuilding it.
        if (item.texture_index == m_Data.texture_index)
        {
            return;
        }
        m_IsUsed = true;
        // The old pattern item is removed before the new one is added. The target tag and
        // SetPattern then record the new index.
        m_NailControl.RemoveItem (item.category, item.index);
        NailItemTag curColider = NailItemTag.CreatePattern (item.index,m_Data.texture_index,m_NailControl.transform);
        m_NailControl.AddItem (curColider);
        item.texture_index = m_Data.texture_index;
        m_NailControl.SetPattern(item.index,m_Data.texture_index);

        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (item.transform.position);

        CCSound.Play(GameAudioType.Nail_Replace);
    }
}
