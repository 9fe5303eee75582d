/*
 * Animates one character's score row. Init hides the point, name and score text, empties both fill
 * bars and rolls a random like score. The Play coroutine then reveals these parts in timed steps.
 * Awake saves the line's designed fill before Init sets it to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PartyCharacterScoreItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Point;
    [SerializeField]
    private GameObject m_NameRoot;
    [SerializeField]
    private Image m_Line;
    [SerializeField]
    private Text m_TextScore;
    [SerializeField]
    private Image m_ProcessScore;

    private float m_LinePercent;

    private int m_Score;
    private float m_ScorePercent;

    void Awake()
    {
        // Saved once so Play can grow the line back to its designed length: a designed 0.6 ends at
        // 0.6, not 1.
        m_LinePercent = m_Line.fillAmount;
        Init();
    }
    void Start()
    {
    }

    public void Init()
    {
        m_Point.transform.localScale = Vector3.zero;

        m_NameRoot.transform.localScale = Vector3.zero;
        m_TextScore.transform.localScale = Vector3.zero;

        m_Line.fillAmount = 0;

        m_ProcessScore.fillAmount = 0;

        // The integer Range leaves out its upper bound, so the score is 200 to 499 and the percent
        // is 0.4 to 0.998; a score of 350 fills the bar to 0.7.
        m_Score = UnityEngine.Random.Range(200, 500);
        m_ScorePercent = m_Score/500f;

        m_TextScore.text = string.Format("+{0}likes", m_Score);

    }
    public IEnumerator Play()
    {
        LeanTween.scale(m_Point, Vector3.one, 0.3f);
        LeanTween.value(m_Line.gameObject, (float percent) =>
        {
            m_Line.fillAmount = percent * m_LinePercent;
        },0,1,0.4f).setEase(LeanTweenType.easeInSine);

        // This wait matches the point's scale time, so the name and score pop in while the 0.4 s
        // line fill is still running.
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(m_NameRoot, Vector3.one, 0.3f).setEase(LeanTweenType.easeInSine);
        LeanTween.scale(m_TextScore.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeInSine);

        yield return new WaitForSeconds(0.3f);

        // The coroutine ends right after starting this 0.5 s fill and does not wait for it to
        // finish.
        LeanTween.value(m_Line.gameObject, (float percent) =>
        {
            m_ProcessScore.fillAmount = percent * m_ScorePercent;
        }, 0, 1, 0.5f).setEase(LeanTweenType.easeInSine);



    }
}
