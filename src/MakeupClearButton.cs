/*
 * A makeup-removal item button. When dragged, it closes the character's eyes. On each move it asks
 * MakeupClearControl whether the pointer is over a collider tagged with the face region that
 * matches the category it was set up for. The first hit in a drag dispatches the injected clear
 * signal once and stops the guide finger, and nothing more fires until the next drag starts.
 * Create it with CreateClearButton and call SetData before any drag, because the drag handlers
 * read the item data, clear control and guide control that SetData supplies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;

///<summary>
///化妆道具－卸妆纸巾
///</summary>
public class MakeupClearButton : MakeupItemButton
{
    private MakeupClearControl m_ClearControl;
    private MakeupClearTag m_ClearTag;
    /// <summary>
    /// Latch that lets the clear signal fire at most once per drag; OnDragIconStart resets it to
    /// false.
    /// </summary>
    private bool m_ClearFinisehd;

    [Inject]
    public MakeupClearSignal m_ClearSingal { get; set; }

    public static MakeupClearButton CreateClearButton(Transform parent)
    {        
        MakeupClearButton mb = CCLoad.Load<MakeupClearButton>("button/makeup_item_clear", parent);
        return mb;
    }
    public void SetData(MakeupCategoryTypeData data, MakeupClearControl clearControl, MakeupGuideControl guideControl)
    {
        // A fresh item data object that holds only the category, because the drag handlers read
        // m_Data.belongCategoryData.type.
        m_Data = new MakeupItemData();
        m_Data.belongCategoryData = data;
        m_ClearControl = clearControl;
        m_GuideControl = guideControl;
        InitClearTag(data.type);

    }

    /// <summary>
    /// Maps a category to a face region. For example, Eyeshadow gives Eye, Lipstick gives Mouth and
    /// Cheek gives Cheek; any unlisted type falls back to Face.
    /// </summary>
    private void InitClearTag(MakeupCategoryType Tag)
    {
        switch (Tag)
        {
            case MakeupCategoryType.Cheek:
                m_ClearTag = MakeupClearTag.Cheek;
                break;
            case MakeupCategoryType.Eyelash:
            case MakeupCategoryType.Eyeline:
            case MakeupCategoryType.Eyeshadow:
                m_ClearTag = MakeupClearTag.Eye;
                break;
            case MakeupCategoryType.Lipgloss:
            case MakeupCategoryType.Lipstick:
                m_ClearTag = MakeupClearTag.Mouth;
                break;
            default:
                m_ClearTag = MakeupClearTag.Face;
                break;
        }
    }

    protected override void OnDragIconStart()
    {
        base.OnDragIconStart();
        onItemClick(this);
        m_Character.Animation.SetAutoSwithEnable(false);

        // Eyeline and eyeshadow only play the close-eyes clip; every other category first plays
        // the still-face clip and then closes the eyes.
        if (m_Data.belongCategoryData.type == MakeupCategoryType.Eyeline || m_Data.belongCategoryData.type == MakeupCategoryType.Eyeshadow)
        {
            m_Character.Animation.PlayAnimation(m_GameData.CA_Spa_CloseEyes);
        }
        else
        {
            m_Character.Animation.PlayAnimation(m_GameData.CA_Face_Still);
            m_Character.Animation.PlayAnimation(m_GameData.CA_Spa_CloseEyes);
        }
        m_ClearFinisehd = false;
    }

    protected override void OnDragIconMove(PointerEventData eventData)
    {
        base.OnDragIconMove(eventData);
        if (m_ClearFinisehd)
            return;
        // IsTouchCollider tests the current Input.mousePosition, not the position carried by
        // eventData.
        if (m_ClearControl.IsTouchCollider(m_ClearTag))
        {
            m_ClearSingal.Dispatch();
            m_ClearFinisehd = true;
            m_GuideControl.StopFinger();
        }
    }
    protected override void OnDragIconEnd(PointerEventData eventData)
    {
        base.OnDragIconEnd(eventData);
        onItemClick(null);
        m_Character.Animation.SetAutoSwithEnable(true);
        // After eye-related clearing the eyes are reopened explicitly; for other categories
        // control goes back to automatic animation switching.
        if (m_Data.belongCategoryData.type == MakeupCategoryType.Eyeline || m_Data.belongCategoryData.type == MakeupCategoryType.Eyeshadow)
        {
            m_Character.Animation.PlayAnimation(m_GameData.CA_Makeup_face_openeyes);
        }
        else
        {
            m_Character.Animation.SwitchAnimation();
        }
    }
}
