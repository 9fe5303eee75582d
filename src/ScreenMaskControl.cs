using UnityEngine;

/// <summary>
/// Full-screen touch blocker: while touch is off, the mask (a transparent full-screen image that
/// catches every UI touch) is shown in front of the UI.
/// </summary>
public class ScreenMaskControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Mask;

    private bool m_MaskPresent;

    public bool IsMaskPresent
    {
        get { return m_MaskPresent; }
    }

    // Touch starts on, so the mask starts hidden.
    void Awake()
    {
        SetTouchEnable(true);
    }

    public void SetTouchEnable(bool enable)
    {
        m_MaskPresent = !enable;
        if (m_Mask != null)
        {
            m_Mask.SetActive(m_MaskPresent);
        }
    }
}
