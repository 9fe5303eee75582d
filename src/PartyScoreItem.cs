/*
 * Shows one category's score as a fill bar and counting text, reading the score from PartyData in
 * Awake and tweening up from zero after DelayTime once PlayScore is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyScoreItem : MonoBehaviour
{
    [SerializeField]
    PartyScoreCategory m_Category;
    [SerializeField]
    Image m_Preogress;
    [SerializeField]
    Text m_ScoreText;
    [SerializeField]
    float DelayTime;
    int m_Score;
    int m_MaxScore = 100;

    private void Awake()
    {
        m_Preogress.fillAmount = 0;
        m_ScoreText.text = "0";
        m_Score = PartyData.Instance.GetCategoryScore(m_Category);
    }

    public void PlayScore()
    {
        float filleAmount = (float)m_Score / m_MaxScore;
        // One second per full bar, so a score of 40 tweens from 0 to 0.4 over 0.4 s.
        float time = filleAmount * 1f;
        LeanTween.value(gameObject, delegate (float percent)
        {
            m_Preogress.fillAmount = percent;
            // 向上取整
            m_ScoreText.text = Mathf.Clamp(Mathf.CeilToInt(percent * m_MaxScore), 0, m_Score).ToString();
        }, 0, filleAmount, time).setDelay(DelayTime);
    }
}
