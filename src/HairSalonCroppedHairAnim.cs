/*
 * Animates cut hair pieces falling when the putdown-hair signal carries this object's m_SelfIndex.
 * PlayHairAnim moves and rotates four child transforms in turn and destroys each piece 0.3 seconds
 * after its tween starts. The transforms are collected in Start, so a signal that arrives before
 * Start finds hairs still null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class HairSalonCroppedHairAnim : GameView
{
    [SerializeField]
    private bool m_CanPlay;
    [SerializeField]
    private float m_TargetY;
    [SerializeField]
    private float m_Duration;
    [SerializeField]
    private float m_Rotation;
    [SerializeField]
    private int m_SelfIndex;

    private Transform[] hairs;

    private float waitTime = 0.3f;

    [Inject]
    public HairSalonPutdownHairSignal putDownHairSignal { get; set; }

    protected override void Start()
    {
        base.Start();
        // GetComponentsInChildren includes this object's own transform at index 0. That is why
        // PlayHairAnim starts at 1 and needs at least five entries.
        hairs = gameObject.GetComponentsInChildren<Transform>();
    }

    protected override void OnRegister()
    {
        base.OnRegister();

        putDownHairSignal.AddListener(Play);
    }

    protected override void OnUnRegister()
    {
        putDownHairSignal.RemoveListener(Play);
        base.OnUnRegister();
    }

    private void Play(int index)
    {
        // Signals with other indices are ignored, so one dispatch affects only the matching pile.
        if (index == m_SelfIndex)
            StartCoroutine(PlayHairAnim());
    }

    private IEnumerator PlayHairAnim()
    {
        int i = 1;
        CCAction.MoveLocalY(hairs[i].gameObject,m_TargetY, m_Duration, LeanTweenType.linear);
        // Rotates toward x -90 and y m_Rotation over the same duration as the fall.
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        // Each piece is destroyed 0.3 seconds after its tween starts, whatever m_Duration is.
        Destroy(hairs[i].gameObject);
        ++i;

        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration , LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);
        ++i;

        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration, LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);
        ++i;

        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration , LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);
    }
}
