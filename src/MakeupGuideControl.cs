using System.Collections;
using UnityEngine;

/// <summary>
/// Hints of the makeup screen: a circle over the face part the chosen item is for, a finger from
/// the dragged item to that part, and, when the player has left the list alone for a while, a
/// finger dragging from the top item of the list to the face.
/// </summary>
public class MakeupGuideControl : MonoBehaviour
{
    /// <summary>
    /// Seconds without a drag before the drag guide shows.
    /// </summary>
    const float DRAG_GUIDE_DELAY = 3f;

    [SerializeField]
    Transform m_EyePos;

    [SerializeField]
    Transform m_LipPos;

    [SerializeField]
    Transform m_CheekPos;

    [SerializeField]
    Transform m_FacePos;

    [SerializeField]
    Transform m_ForeheadPos;

    [SerializeField]
    CCGuideManager m_GuideManager;

    [SerializeField]
    CCGuideCircle m_PosGuide;

    MakeupCategoryType m_GuideCategory = MakeupCategoryType.None;
    MakeupFingerGuide m_FingerGuide;
    Coroutine m_DragGuideCoroutine;
    MakeupUIControl m_UIControl;

    public MakeupFingerGuide FingerGuide
    {
        get
        {
            if (m_FingerGuide == null)
            {
                if (m_GuideManager == null)
                {
                    m_GuideManager = CCGuideManager.Create(transform);
                }
                m_FingerGuide = new MakeupFingerGuide(m_GuideManager);
            }
            return m_FingerGuide;
        }
    }

    /// <summary>
    /// The category whose list is shown; the drag guide points at its face part.
    /// </summary>
    public void SetGuideCategory(MakeupCategoryType type)
    {
        m_GuideCategory = type;
    }

    public void PlayDragGuideWithDelay()
    {
        StopDragGuide();
        if (m_GuideCategory == MakeupCategoryType.None)
            return;
        m_DragGuideCoroutine = StartCoroutine(DragGuide());
    }

    public void StopDragGuide()
    {
        if (m_DragGuideCoroutine != null)
        {
            StopCoroutine(m_DragGuideCoroutine);
            m_DragGuideCoroutine = null;
        }
        FingerGuide.HideFinger();
    }

    IEnumerator DragGuide()
    {
        yield return new WaitForSeconds(DRAG_GUIDE_DELAY);
        m_DragGuideCoroutine = null;
        if (m_UIControl == null)
        {
            m_UIControl = FindObjectOfType<MakeupUIControl>();
        }
        Transform start = m_UIControl != null ? m_UIControl.GetDragStartPosition() : null;
        Transform target = GetTargetPos(m_GuideCategory, 0);
        if (start != null && target != null)
        {
            FingerGuide.ShowFinger(start.position, target.position);
        }
    }

    /// <summary>
    /// Shows the finger from the item being dragged (its transform) to the face part it is for.
    /// </summary>
    public void PlayFinger(MakeupCategoryType type, Transform itemTrans)
    {
        MakeupItemButton button = itemTrans.GetComponent<MakeupItemButton>();
        int index = (button != null && button.Data != null) ? button.Data.textureIndex : 0;
        Transform target = GetTargetPos(type, index);
        if (target != null)
        {
            FingerGuide.ShowFinger(itemTrans.position, target.position);
        }
    }

    public void StopFinger()
    {
        FingerGuide.HideFinger();
    }

    /// <summary>
    /// Puts the circle over the face part the item (category and texture index) is for.
    /// </summary>
    public void PlayPosGuide(MakeupCategoryType category, int index)
    {
        Transform target = GetTargetPos(category, index);
        if (m_PosGuide == null || target == null)
            return;
        m_PosGuide.SetTipPosition(target.position, GuideArrowType.Up);
        m_PosGuide.ShowTip(0);
    }

    /// <summary>
    /// Hides every hint.
    /// </summary>
    public void Stop()
    {
        StopDragGuide();
        StopFinger();
        if (m_PosGuide != null)
        {
            m_PosGuide.HideTip();
        }
    }

    /// <summary>
    /// Eye makeup goes to the eyes, lip makeup to the lips, cheek to the cheek; a painting goes on
    /// the forehead or the face as its index says.
    /// </summary>
    Transform GetTargetPos(MakeupCategoryType category, int index)
    {
        switch (category)
        {
            case MakeupCategoryType.Eyeshadow:
            case MakeupCategoryType.Eyeline:
            case MakeupCategoryType.Eyelash:
                return m_EyePos;
            case MakeupCategoryType.Lipstick:
            case MakeupCategoryType.Lipgloss:
                return m_LipPos;
            case MakeupCategoryType.Cheek:
                return m_CheekPos;
            case MakeupCategoryType.Painting:
                return category.GetPaintingGuideType(index) == MakeupPatingType.Forehead ? m_ForeheadPos : m_FacePos;
            default:
                return null;
        }
    }
}
