using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guide hints on the UI: a hand that taps on a point, and a finger that drags from one point to
/// another. Points are world positions on the canvas. The hand and finger images may be set on a
/// scene's guide; a guide made with Create builds its own from the "guide/guide_hand" and
/// "guide/guide_finger" sprites.
/// </summary>
public class CCGuideManager : MonoBehaviour
{
    private const string HandSprite = "guide/guide_hand";
    private const string FingerSprite = "guide/guide_finger";

    // One tap: the hand shrinks to 80% and back.
    private const float TapScale = 0.8f;
    private const float TapTime = 0.4f;
    // One drag from start to end, and the pause before the next.
    private const float DragTime = 1.0f;
    private const float DragPause = 0.5f;

    [SerializeField]
    private Image m_Hand;

    [SerializeField]
    private Image m_Finger;

    private Coroutine m_FingerCoroutine;

    /// <summary>
    /// A new guide under parent, with nothing shown.
    /// </summary>
    public static CCGuideManager Create(Transform parent)
    {
        GameObject obj = new GameObject("CCGuideManager");
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj.AddComponent<CCGuideManager>();
    }

    #region Hand
    public void ShowHandClick(Vector3 position)
    {
        gameObject.SetActive(true);
        if (m_Hand == null)
        {
            m_Hand = CreateImage("hand", HandSprite);
        }
        GameObject hand = m_Hand.gameObject;
        LeanTween.cancel(hand);
        hand.SetActive(true);
        hand.transform.SetAsLastSibling();
        hand.transform.position = position;
        hand.transform.localScale = Vector3.one;
        LeanTween.scale(hand, Vector3.one * TapScale, TapTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
    }

    public void HideHandClick()
    {
        if (m_Hand == null)
        {
            return;
        }
        LeanTween.cancel(m_Hand.gameObject);
        m_Hand.transform.localScale = Vector3.one;
        m_Hand.gameObject.SetActive(false);
    }
    #endregion

    #region Finger
    /// <summary>
    /// Shows the finger dragging from start to end until hidden: back and forth with pingpong,
    /// otherwise from start to end again and again.
    /// </summary>
    public void ShowFinger(Vector3 start, Vector3 end, bool pingpong)
    {
        gameObject.SetActive(true);
        HideFinger();
        if (m_Finger == null)
        {
            m_Finger = CreateImage("finger", FingerSprite);
        }
        GameObject finger = m_Finger.gameObject;
        finger.SetActive(true);
        finger.transform.SetAsLastSibling();
        finger.transform.position = start;
        if (pingpong)
        {
            LeanTween.move(finger, end, DragTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
        }
        else
        {
            m_FingerCoroutine = StartCoroutine(RepeatDrag(finger, start, end));
        }
    }

    private IEnumerator RepeatDrag(GameObject finger, Vector3 start, Vector3 end)
    {
        while (true)
        {
            finger.transform.position = start;
            LeanTween.move(finger, end, DragTime).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(DragTime + DragPause);
        }
    }

    private void HideFinger()
    {
        if (m_FingerCoroutine != null)
        {
            StopCoroutine(m_FingerCoroutine);
            m_FingerCoroutine = null;
        }
        if (m_Finger == null)
        {
            return;
        }
        LeanTween.cancel(m_Finger.gameObject);
        m_Finger.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Hides the hand and the finger.
    /// </summary>
    public void Hide()
    {
        HideHandClick();
        HideFinger();
    }

    private Image CreateImage(string name, string spriteName)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(transform, false);
        Image image = obj.AddComponent<Image>();
        image.raycastTarget = false;
        image.SetSprite(spriteName, true);
        return image;
    }
}
