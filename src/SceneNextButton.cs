using UnityEngine;

/// <summary>
/// The scene's "next" button: a CCButton (Scene_Next) that appears when the scene is done. It can
/// pulse to draw the eye and play its appear effect (the particle on the prefab).
/// </summary>
public class SceneNextButton : CCButton
{
    [SerializeField]
    private ParticleSystem m_ShowEffect;

    [SerializeField]
    private float m_PingpongScale = 1.1f;

    [SerializeField]
    private float m_PingpongTime = 0.5f;

    private bool m_InPingpong;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        StopPingpong();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Pulses the button's scale up and back until it is hidden.
    /// </summary>
    public void PlayPingpong()
    {
        StopPingpong();
        m_InPingpong = true;
        LeanTween.scale(gameObject, _localScale * m_PingpongScale, m_PingpongTime)
            .setEase(LeanTweenType.easeInOutSine)
            .setLoopPingPong();
    }

    public void PlayShowEffect()
    {
        if (m_ShowEffect == null)
        {
            return;
        }
        m_ShowEffect.gameObject.SetActive(true);
        m_ShowEffect.Play();
    }

    // The scale goes back to the button's own only if a pulse had changed it.
    private void StopPingpong()
    {
        if (!m_InPingpong)
        {
            return;
        }
        m_InPingpong = false;
        LeanTween.cancel(gameObject);
        transform.localScale = _localScale;
    }
}
