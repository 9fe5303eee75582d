/*
 * Supplies the character's animations: every next-animation request gets the GameData basic
 * standby clip, every touch request gets null, and LastAnimData just records the previous clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class DressBrideAnimationData : ISceneAnimationData
{
    List<CCAnimationData> m_basicData;
    List<CCAnimationData> m_PoseData;
    int random_count = 0;

    CCAnimationData m_lastData;

    public DressBrideAnimationData()
    {
        Init();
    }
    void Init()
    {
        TabTale.Zenmenia.GameData gamedata = TabTale.Zenmenia.GameData.Instance;
    }

    public void LastAnimData(CCAnimationData lastData)
    {
        m_lastData = lastData;
    }

    public CCAnimationData GetNextAnimData()
    {
        return TabTale.Zenmenia.GameData.Instance.CA_Basic_Standby;
    }

    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }
}
