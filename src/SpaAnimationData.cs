/*
 * Supplies the character's animation clips for the spa scene. The idle pool holds only the standby
 * clip, so random picks and touch reactions both return that clip.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

public class SpaAnimationData : ISceneAnimationData
{
	List<CCAnimationData> m_basicData;

	public SpaAnimationData()
	{
		Init();
	}

	private void Init()
	{
		var data = GameData.Instance;
		m_basicData = new List<CCAnimationData>() { 
            data.CA_Spa_Standby
        };
	}

	public CCAnimationData GetNextAnimData()
	{
		// The integer overload of Random.Range excludes the upper bound, so with one entry this is
		// always index 0.
		int randomIndex = Random.Range(0, m_basicData.Count);
		return m_basicData[randomIndex];
	}

	public CCAnimationData GetTouchData(CharacterPart part)
	{
		// The touched part is not used here, so every touch gets the standby clip.
		var data = TabTale.Zenmenia.GameData.Instance;
		return data.CA_Spa_Standby;
	}
}
