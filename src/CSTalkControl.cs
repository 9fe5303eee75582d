/*
 * Plays a speech-bubble sequence. Start hides the bubble at scale zero. Show slides the object in,
 * pops the bubble open, holds it, shrinks it and slides out, with a sound at each step.
 */
using UnityEngine;
using System.Collections;

public class CSTalkControl : MonoBehaviour
{

    [SerializeField]
    GameObject m_Talk;
    [SerializeField]
    float m_ShowTime;
	// Use this for initialization
	void Start ()
    {
        m_Talk.transform.localScale = Vector3.zero;
	}

    public IEnumerator Show()
    {
        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(this.gameObject, 300f, 0.3f, LeanTweenType.linear);
        // Each wait matches the length of its tween, so Show lasts m_ShowTime plus 1.0 s; for
        // example, an m_ShowTime of 2 gives 3 s.
        yield return new WaitForSeconds(0.3f);

        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.one, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(m_ShowTime + 0.2f);

        CCSound.Play(GameAudioType.Story_Scale);
        CCAction.ScaleTo(m_Talk, Vector3.zero, 0.2f, LeanTweenType.linear).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);

        CCSound.Play(GameAudioType.Story_Move);
        CCAction.MoveLocalX(this.gameObject, -100, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
    }
}
