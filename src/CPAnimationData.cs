/*
 * Serves cover-page dance clips so that each clip plays twice in a row. A queue of three dance
 * clips gives out one clip per pair of calls. When the queue is empty it is refilled in the same
 * fixed order. GetTouchData returns one touch clip whatever part is passed.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;
public class CPAnimationData : ISceneAnimationData
{
    
    List<CCAnimationData> m_PoseData;
    CCAnimationData m_LastAnimation;
    List<CCAnimationData> m_RandomData = new List<CCAnimationData>();
    CCAnimationData m_StandBy;
    bool m_repeat = false;
    public CPAnimationData()
    {
        Init();
    }
    void Init()
    {
        GameData data = GameData.Instance;
        m_PoseData = new List<CCAnimationData>()
        {
            data.CA_Dance_001,
            data.CA_Dance_008,
            data.CA_Dance_010,
        };
        m_StandBy = data.CA_Coverpage_transtion;

        }
    public CCAnimationData GetNextAnimData()
    {


        // Every second call replays the previous clip, so calls return 001, 001, 008, 008, 010,
        // 010, and then the queue refills and the cycle repeats.
        if (m_repeat)
        {
            m_repeat = false;
            return m_LastAnimation;
        }
        else
        {
            if (!m_repeat)
            {
                m_repeat = true;
            }
        }

        if (m_RandomData.Count == 0 )
        {
            RandomList();
        }

        var data = m_RandomData[0];
        m_LastAnimation = data;
        m_RandomData.Remove(data);
        return data;
    }
    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return GameData.Instance.CA_Touch;
    }

    void RandomList()
    {
        m_RandomData.Clear();
        int r = 3;
        for (int i = 0; i < r; i++)
        {
            m_RandomData.Add(m_PoseData[i]);
        }
    }
}
