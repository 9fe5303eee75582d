/*
 * Classifies the current touch on the character as head, body, left foot or right foot by
 * comparing the hit point with the neck and spine bones, which Awake finds by exact name.
 */
using UnityEngine;

public class CCCharacterTouch : MonoBehaviour
{
    Transform m_Neck;
    Transform m_LeftFoot;
    Transform m_RightFoot;

    Transform m_Body;

    void Awake()
    {
        var hips = GetComponentsInChildren<Transform>();

        // The scan stops as soon as both the neck and the spine are found.
        foreach (var hip in hips)
        {
            if (hip.name == "Bip001 Neck1")
            {
                m_Neck = hip;
            }
            else if (hip.name == "Bip001 Spine")
            {
                m_Body = hip;
            }

            if (m_Neck != null && m_Body != null)
                break;
        }
    }

    public CharacterPart GetTouchPart()
    {
        var touchPart = CharacterPart.Non;

        var touchHit = CCCollider.GetTouchHit();

        if (touchHit.transform == null)
            return touchPart;


        // Only hits on this object's parent count; any other hit returns Non.
        if (touchHit.transform != this.transform.parent)
            return touchPart;


        // Example: neck at y 1.4 and spine at y 1.0. A hit at y 1.2 is Body, and a hit at y 0.5 is
        // Right_Foot when its x is at or right of the spine's x. Equal x counts as Right_Foot
        // because that test comes first.
        if (touchHit.point.y >= m_Neck.position.y)
        {
            touchPart = CharacterPart.Head;
        }
        else if (touchHit.point.y < m_Neck.position.y && touchHit.point.y >= m_Body.position.y)
        {
            touchPart = CharacterPart.Body;
        }
        else if (touchHit.point.y < m_Body.position.y)
        {
            if (touchHit.point.x >= m_Body.position.x)
            {
                touchPart = CharacterPart.Right_Foot;
            }
            else if (touchHit.point.x <= m_Body.position.x)
            {
                touchPart = CharacterPart.Left_Foot;
            }
        }

        return touchPart;
    }
}
