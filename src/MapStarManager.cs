using System;
using System.Collections;
using UnityEngine;
using TabTale.Zenmenia;

/// <summary>
/// The row of stars by the party house on the map: one per star needed to open the party. Play
/// shows the stars held at the last visit at once, then pops in one by one the stars won since,
/// and calls back when done.
/// </summary>
public class MapStarManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_Stars;

    [SerializeField]
    private float m_StarInterval = 0.3f;

    public void Play(Action onFinished)
    {
        StopAllCoroutines();
        StartCoroutine(PlayStars(onFinished));
    }

    private IEnumerator PlayStars(Action onFinished)
    {
        int count = m_Stars == null ? 0 : m_Stars.Length;
        int oldStar = Mathf.Clamp(StarData.Instance.OldStar, 0, count);
        int curStar = Mathf.Clamp(StarData.Instance.CurStar, 0, count);

        for (int i = 0; i < count; i++)
        {
            m_Stars[i].transform.localScale = i < oldStar ? Vector3.one : Vector3.zero;
        }

        // Stars lost (curStar below oldStar) are simply shown as not held.
        for (int i = curStar; i < oldStar; i++)
        {
            m_Stars[i].transform.localScale = Vector3.zero;
        }

        for (int i = oldStar; i < curStar; i++)
        {
            LeanTween.scale(m_Stars[i], Vector3.one, m_StarInterval).setEase(LeanTweenType.easeOutBack);
            CCSound.Play(GameAudioType.Progress_Star_End);
            yield return new WaitForSeconds(m_StarInterval);
        }

        if (onFinished != null)
        {
            onFinished();
        }
    }
}
