using UnityEngine;

/// <summary>
/// The finger of the makeup guide: it drags from an item to the face part that item is for, over
/// and over, until hidden.
/// </summary>
public class MakeupFingerGuide
{
    CCGuideManager m_Guide;

    public MakeupFingerGuide(CCGuideManager guide)
    {
        m_Guide = guide;
    }

    public void ShowFinger(Vector3 start, Vector3 end)
    {
        m_Guide.ShowFinger(start, end, false);
    }

    public void HideFinger()
    {
        m_Guide.Hide();
    }
}
