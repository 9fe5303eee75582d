using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The nose strip treatment's tray: a guide shows how to put the strip on the nose until the
/// player starts dragging. Once the spa tool drops the strip on the face, the strip sits on the
/// nose for a moment and is then pulled off, taking the blackheads (the Nosestrip layer) with it.
/// </summary>
public class SpaNosestripControl : MonoBehaviour
{
    /// <summary>
    /// Seconds the strip stays on the nose before it is pulled off.
    /// </summary>
    const float PASTE_TIME = 1.5f;

    [SerializeField]
    GameObject m_Guide;

    /// <summary>
    /// The strip as it sits on the nose, hidden until pasted.
    /// </summary>
    [SerializeField]
    GameObject m_Strip;

    void Start()
    {
        if (m_Strip != null)
            m_Strip.SetActive(false);
        if (m_Guide != null)
            m_Guide.SetActive(true);
    }

    public void StopsGuide()
    {
        if (m_Guide != null)
            m_Guide.SetActive(false);
    }

    /// <summary>
    /// Puts the strip on the nose, pulls it off after PASTE_TIME, then calls onFinished.
    /// </summary>
    public void PasteStrip(Action onFinished)
    {
        StopsGuide();
        StartCoroutine(IPasteStrip(onFinished));
    }

    IEnumerator IPasteStrip(Action onFinished)
    {
        if (m_Strip != null)
            m_Strip.SetActive(true);
        yield return new WaitForSeconds(PASTE_TIME);

        if (m_Strip != null)
            m_Strip.SetActive(false);
        SpaData.CharacterControl.EraseTextures(SpaCategory.Nosestrip);
        SpaData.CharacterControl.PlayFaceEffect();
        if (onFinished != null)
            onFinished();
    }
}
