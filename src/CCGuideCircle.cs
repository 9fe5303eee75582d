using UnityEngine;

/// <summary>
/// A circle hint over a target ("nail_guide" prefab), with an arrow that may point at it. The
/// circle pulses while shown. The prefab may hold several tip graphics; ShowTip shows one of them.
/// </summary>
public class CCGuideCircle : MonoBehaviour
{
    // The arrow sits this far from the circle's centre, on the side it points from.
    private const float ArrowDistance = 80f;
    private const float PulseScale = 1.15f;
    private const float PulseTime = 0.5f;

    [SerializeField]
    private GameObject m_Arrow;

    [SerializeField]
    private GameObject[] m_Tips = new GameObject[0];

    private bool m_ArrowEnable = true;
    private bool m_Pulsing;
    private Vector3 m_Scale = Vector3.one;

    /// <summary>
    /// Puts the circle on position (a world position on the canvas) with the arrow pointing at
    /// it: an Up arrow stands below the circle and points up, any other stands above and points
    /// down.
    /// </summary>
    public void SetTipPosition(Vector3 position, GuideArrowType arrowType)
    {
        transform.position = position;
        if (m_Arrow == null)
        {
            return;
        }
        bool up = arrowType == GuideArrowType.Up;
        m_Arrow.transform.localPosition = new Vector3(0f, up ? -ArrowDistance : ArrowDistance, 0f);
        m_Arrow.transform.localEulerAngles = new Vector3(0f, 0f, up ? 0f : 180f);
    }

    public void SetArrowEnable(bool enable)
    {
        m_ArrowEnable = enable;
        if (m_Arrow != null)
        {
            m_Arrow.SetActive(enable);
        }
    }

    /// <summary>
    /// Shows the circle with tip graphic number index (the others hidden) and starts its pulse.
    /// </summary>
    public void ShowTip(int index)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < m_Tips.Length; i++)
        {
            if (m_Tips[i] != null)
            {
                m_Tips[i].SetActive(i == index);
            }
        }
        if (m_Arrow != null)
        {
            m_Arrow.SetActive(m_ArrowEnable);
        }
        StopPulse();
        m_Scale = transform.localScale;
        m_Pulsing = true;
        LeanTween.scale(gameObject, m_Scale * PulseScale, PulseTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }

    public void HideTip()
    {
        StopPulse();
        gameObject.SetActive(false);
    }

    // The circle goes back to the scale it had before the pulse.
    private void StopPulse()
    {
        if (!m_Pulsing)
        {
            return;
        }
        m_Pulsing = false;
        LeanTween.cancel(gameObject);
        transform.localScale = m_Scale;
    }
}
