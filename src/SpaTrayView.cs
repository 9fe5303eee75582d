using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The tray the cucumber slices go back to after the mask: it slides in from m_HideOffset below
/// its place and out again. Icon i is where cucumber i is put back.
/// </summary>
public class SpaTrayView : MonoBehaviour
{
    const float MOVE_TIME = 0.3f;

    [SerializeField]
    Transform[] m_Icons;

    [SerializeField]
    Vector3 m_HideOffset = new Vector3(0, -300, 0);

    Vector3 m_ShowPos;

    void Awake()
    {
        m_ShowPos = transform.localPosition;
    }

    public void Show(Action onShown)
    {
        transform.localPosition = m_ShowPos + m_HideOffset;
        StartCoroutine(MoveTo(m_ShowPos, LeanTweenType.easeOutQuad, onShown));
    }

    public void Hide(Action onHidden)
    {
        StartCoroutine(MoveTo(m_ShowPos + m_HideOffset, LeanTweenType.easeInQuad, onHidden));
    }

    public Transform GetIconPosTrans(int index)
    {
        return m_Icons[index];
    }

    IEnumerator MoveTo(Vector3 pos, LeanTweenType ease, Action onFinished)
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, pos, MOVE_TIME).setEase(ease);
        yield return new WaitForSeconds(MOVE_TIME);
        if (onFinished != null)
            onFinished();
    }
}
