using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A cucumber slice of the mask treatment. Once the mask is on (SpaData.isPasteMask), dropping it
/// on the face pastes it on the nearest free eye spot; after PrepareRemove has given it its tray
/// icon, dropping it off the face puts it on that icon. Any other drop sends it back where it was
/// picked up.
/// </summary>
public class SpaPasteButton : CCDragButton
{
    const float FLY_TIME = 0.2f;

    public Action<SpaPasteButton> onPasteFinished = (t) => { };
    public Action<SpaPasteButton> onRemoveFinished = (t) => { };

    bool m_Pasted = false;
    Transform m_RemoveTarget;

    /// <summary>
    /// Lets the pasted slice be taken off, back onto target.
    /// </summary>
    public void PrepareRemove(Transform target)
    {
        m_RemoveTarget = target;
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        bool canPaste = !m_Pasted && SpaData.Instance.isPasteMask;
        bool canRemove = m_Pasted && m_RemoveTarget != null;
        if (!canPaste && !canRemove)
            return;
        base.OnCCDragStart(eventData);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        if (InMoveBack || !InDrag)
            return;
        bool onFace = SpaData.CharacterControl.IsTouchFace(eventData.position);
        if (!m_Pasted && onFace)
        {
            StartCoroutine(IPaste());
        }
        else if (m_Pasted && !onFace)
        {
            StartCoroutine(IRemove());
        }
        else
        {
            base.OnCCDragEnd(eventData);
        }
    }

    IEnumerator IPaste()
    {
        InDrag = false;
        InMoveBack = true;
        // Out of the tool tray, so the slice stays on the face when the tray slides away.
        SpaPlantControl plant = GetComponentInParent<SpaPlantControl>();
        if (plant != null && plant.transform.parent != null)
        {
            transform.SetParent(plant.transform.parent, true);
        }
        Vector3 target = SpaData.Instance.GetCucumberNearPos(transform.localPosition);
        CCAction.MoveLocal(gameObject, target, FLY_TIME, LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(FLY_TIME);

        m_Pasted = true;
        FlyFinished();
        onPasteFinished(this);
    }

    IEnumerator IRemove()
    {
        InDrag = false;
        InMoveBack = true;
        transform.SetParent(m_RemoveTarget, true);
        CCAction.MoveLocal(gameObject, Vector3.zero, FLY_TIME, LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(FLY_TIME);

        m_Pasted = false;
        m_RemoveTarget = null;
        FlyFinished();
        onRemoveFinished(this);
    }

    void FlyFinished()
    {
        InMoveBack = false;
        m_MainCtrl.SetTouchEnable(true);
        OnButtonPress(false);
    }
}
