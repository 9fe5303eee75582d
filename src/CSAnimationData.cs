/*
 * Supplies animation clips for the photo scene. Init reads the photo standby clip from GameData
 * once, at construction. Every GetNextAnimData call returns that same clip, and a touch on any
 * character part gets the shared touch clip.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;
using TabTale;
public class CSAnimationData : ISceneAnimationData
{
    List<CCAnimationData> m_PoseData;
    List<CCAnimationData> m_RandomData = new List<CCAnimationData>();
    CCAnimationData m_LastAnimation;
    CCAnimationData m_StandBy;
    bool m_repeat = false;
	bool m_StandByEnable = true;

    int poseIndex = 0;

    public CSAnimationData()
    {
        Init();
    }

    void Init()
    {
        GameData data = GameData.Instance;
        m_PoseData = new List<CCAnimationData>()
        {
            data.CA_Photo_StandBy
        };
        m_StandBy = data.CA_Photo_StandBy;
    }

	/// <summary>
	/// Stores the enable flag and clears the repeat flag; neither value changes what
	/// GetNextAnimData returns.
	/// </summary>
	public void SetStanbyEnable(bool enable)
	{
		m_StandByEnable = enable;
		m_repeat = false;
	}

    /// <summary>
    /// Returns m_StandBy on every call, so the standby pose loops no matter how many times this is
    /// called.
    /// </summary>
    public CCAnimationData GetNextAnimData()
    {
		return m_StandBy;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Touch;
    }

    void RandomList()
    {
        List<CCAnimationData> list = new List<CCAnimationData>(m_PoseData.ToArray());
        if (m_LastAnimation != null)
            list.Remove(m_LastAnimation);
        m_RandomData.Clear();

        int t = list.Count;
        for (int i = 0; i < t; i++)
        {
            var get = list.GetRandomItem();
            m_RandomData.Add(get);
            list.Remove(get);
        }

        if (m_LastAnimation != null)
        {
            if (m_RandomData.Count == 0)
            {
                m_RandomData.Add(m_LastAnimation);
            }
            else
            {
                int c = UnityEngine.Random.Range(1, m_RandomData.Count);
                m_RandomData.Insert(c, m_LastAnimation);
            }
        }
    }
}
