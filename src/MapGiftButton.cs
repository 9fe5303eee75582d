/*
 * Animates a map gift button. On enable it grows from 0.3 to 1.3 scale, settles at 1, then pulses
 * toward 1.1 without end. A click runs a close sequence: the button pulses, its child particle
 * systems play, isClicked is set, and a second later the parent object is hidden.
 */
using System.Collections;
using UnityEngine;

public class MapGiftButton : CCButton
{
    [HideInInspector]
    public Vector3 targetPostion;
    [HideInInspector]
    public GameObject scrollContent;
    [HideInInspector]
    public Vector3 scrollContentOriginPosition;

    private bool isPlayingAnim;
    private void OnEnable()
    {
        this.gameObject.transform.localScale = Vector3.one * 0.3f;
        StartCoroutine(PlayScaleAnim());

    }

    void OnDisable()
    {
        StopCoroutine("PlayScaleAnim");
    }

    private IEnumerator PlayScaleAnim()
    {
        CCAction.ScaleTo(this.gameObject,Vector3.one*1.3f,0.5f,LeanTweenType.linear);
        yield return new WaitForSeconds(0.5f);
        CCAction.ScaleTo(this.gameObject, Vector3.one * 1f, 0.16f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.16f);
        LeanTween.scale(this.gameObject, Vector3.one * 1.1f, 1).setLoopPingPong();
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        OnGiftClicked();
    }

    public bool isClicked { get; set; }

    public void OnGiftClicked()
    {
        if (isClicked)
        {
            return;
        }
        StartCoroutine(GiftBoxCloseAnim());
    }

    private IEnumerator GiftBoxCloseAnim()
    {
        // isPlayingAnim is never cleared, so one component runs this sequence at most once.
        if (isPlayingAnim)
        {
            yield break;
        }
        isPlayingAnim = true;

        GameMainController.SetCommonMaskAlpha(0f);

        // Pulses down to 0.75 and back every 0.15 s during the 0.9 s wait.
        LeanTween.scale(this.gameObject, Vector3.one * 0.75f, 0.15f).setLoopPingPong();
        yield return new WaitForSeconds(0.9f);

        ParticleSystem[] tParticleSystems = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (var item in tParticleSystems)
        {
            item.Play();
        }

        yield return new WaitForSeconds(0.1f);

        isClicked = true;

        // 5 × 0.2 gives a one-second pause before the parent is hidden.
        yield return new WaitForSeconds(5*0.2f);

        this.transform.parent.gameObject.SetActive(false);
    }
}
