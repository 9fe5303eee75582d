/*
 * Drives a drag tool that undoes what the other nail buttons applied. On each move event it uses
 * the data's category to pick a removal, then looks for the tagged spot under the tool's paint
 * point rather than under the pointer. Shapes are rebuilt, polish is erased from the paint kit,
 * and patterns, rings and accessories are removed from the character's nail control. Apart from
 * polish, each cleared target's texture_index is set to this button's own, so later move events
 * over it stop at the equality guard. Each removal spawns a star particle on the UI canvas and
 * plays the remove sound.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NailClearButton : NailItemButton {
    [SerializeField]
    private Transform m_Icon;

    /// <summary>
    /// Tip of the tool, converted from UI to screen space, is the point every removal tests.
    /// </summary>
    [SerializeField]
    private Transform m_PaintTrans;
    [SerializeField]
    private Transform m_DragPos;
    [SerializeField]
    private Transform m_DefaultPos;
    /// <summary>
    /// Moves the icon to its drag pose; MoveBackFinish puts it back at m_DefaultPos.
    /// </summary>
    protected override void OnStartDarg() {
        base.OnStartDarg();
        m_Icon.localPosition = m_DragPos.localPosition;
    }
    /// <summary>
    /// None of the removal paths sets m_IsUsed, so ending a clear drag never invokes
    /// onItemFinished.
    /// </summary>
    protected override void OnCCDragMove (PointerEventData eventData) {
        base.OnCCDragMove (eventData);
        // Move events of any other move type are ignored.
        if (m_DefaultDragType != CurMoveType)
        {
            return;
        }
        Vector3 pos = CCTool.GetUIToScreenPos (m_PaintTrans.position);
        switch (m_Data.category)
        {
            case NailCategory.Shape:
                RemoveShape();
                break;
            case NailCategory.Polish:
                RemovePolish();
                break;
            case NailCategory.Pattern:
                RemovePattern();
                break;
            case NailCategory.Ring:
                RemoveRing();
                break;
            case NailCategory.Accessory:
                RemoveAccessory();
                break;
        }
    }

    public override void MoveBackFinish ()
    {
        base.MoveBackFinish ();
        m_Icon.localPosition = m_DefaultPos.localPosition;
    }
    /// <summary>
    /// The shape is rebuilt at texture index 1 on the same finger. The old item's materials are
    /// read before RemoveItem so the painted polish carries over, and IsPatterned is copied so a
    /// later polish clear still finds the nail.
    /// </summary>
    private void RemoveShape()
    {
        Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        NailItemTag item = m_ColliderControl.GetTouchItem(m_Data.category, pos);
        if (item == null)
        {
            return;
        }
        // Already cleared: returning here keeps the effect from replaying on every frame over the
        // same nail.
        if (item.texture_index == m_Data.texture_index)
        {
            return;
        }
        item.texture_index = m_Data.texture_index;

        NailItemTag itemTag = m_NailControl.GetItem (item.category,item.index);
        Material[] mat = itemTag.GetComponentInChildren<SkinnedMeshRenderer>().materials;
        NailItemTag curItemTag = NailItemTag.CreateItemTag (NailCategory.Shape, item.index, 1, m_NailControl.transform);
        curItemTag.GetComponentInChildren<SkinnedMeshRenderer>().materials = mat;
        m_Character.Dress.BindDress (curItemTag.gameObject);
        curItemTag.IsPatterned = itemTag.IsPatterned;
        m_NailControl.RemoveItem(item.category, item.index);
        m_NailControl.AddItem(curItemTag);
        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (item.transform.position);

        CCSound.Play(GameAudioType.Nail_Remove);
    }

    /// <summary>
    /// Polish lives in the paint kit's texture, so this scans shape items directly. Only patterned
    /// nails are tested, and only the first one hit is erased per move event. Clearing IsPatterned
    /// keeps the same nail from being erased again on the next frame.
    /// </summary>
    private void RemovePolish()
    {
        NailItemTag[] items = m_NailControl.GetItems (NailCategory.Shape);
        foreach (var item in items) {
            if (!item.IsPatterned)
            {
                continue;
            }
            Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            RaycastHit hit = CCCollider.GetColliderHit (item.ItemMeshCollider ,pos);
            if (hit.collider != null)
            {
                item.IsPatterned = false;
                CCPaintOneKit kit = m_NailControl.GetPainKit (item.index);
                // Erase mode is switched on before ResetTexture; NailPolishButton switches it off
                // again when it paints.
                kit.IsEraseMode = true;
                Texture2D eraseTex = Resources.Load<Texture2D>(NailCategoryExtensions.GetTexturePath(NailCategory.Polish, 1));
                SkinnedMeshRenderer renderer =  item.GetComponentInChildren<SkinnedMeshRenderer>();
                kit.ResetTexture (renderer.materials [0], eraseTex);
                NailItemTag colider = m_ColliderControl.GetColliderTag (NailCategory.Shape,item.index);
                GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
                goFX.transform.position = CCTool.GetSceneToUIWorldPos (colider.transform.position);

                CCSound.Play(GameAudioType.Nail_Remove);
                break;
            }
        }

    }
    /// <summary>
    /// Removes both the pattern item and the pattern state for the touched finger.
    /// </summary>
    private void RemovePattern()
    {
        Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        NailItemTag item = m_ColliderControl.GetTouchItem(m_Data.category, pos);
        if (item == null)
        {
            return;
        }
        if (item.texture_index == m_Data.texture_index)
        {
            return;
        }
        m_NailControl.RemoveItem(item.category, item.index);
        item.texture_index = m_Data.texture_index;
        m_NailControl.RemovePattern(item.index);
        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (item.transform.position);


        CCSound.Play(GameAudioType.Nail_Remove);
    }
    /// <summary>
    /// Rings come in pairs: the left-hand tag with index i also owns ring i+5 on the same finger of
    /// the right hand, so both are removed. Example: index 2 removes items 2 and 7.
    /// </summary>
    private void RemoveRing()
    {

        Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        NailItemTag item = m_ColliderControl.GetTouchItem(NailCategory.Ring, pos);
        if (item == null)
        {
            return;
        }
        if (item.texture_index == m_Data.texture_index)
        {
            return;
        }
        item.texture_index = m_Data.texture_index;

        m_NailControl.RemoveItem(m_Data.category, item.index);
        m_NailControl.RemoveItem(m_Data.category, item.index+5);


        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_001", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (item.transform.position);

        CCSound.Play(GameAudioType.Nail_Remove);
    }
    /// <summary>
    /// Works like the other removals but targets the single accessory tag and uses a different
    /// particle.
    /// </summary>
    public void RemoveAccessory()
    {
        Vector3 pos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        NailItemTag item = m_ColliderControl.GetTouchItem(NailCategory.Accessory, pos);
        if (item == null)
        {
            return;
        }
        if (item.texture_index == m_Data.texture_index)
        {
            return;
        }
        item.texture_index = m_Data.texture_index;
        m_NailControl.RemoveItem(item.category, item.index);

        GameObject goFX = CCLoad.LoadGameObject ("particle/Particle_nail_star_002", GameMainController.Canvas_UI.transform, true);
        goFX.transform.position = CCTool.GetSceneToUIWorldPos (item.transform.position);

        CCSound.Play(GameAudioType.Nail_Remove);
    }
}
