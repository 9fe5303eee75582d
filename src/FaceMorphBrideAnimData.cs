/*
 * Supplies the animations for a character scene: the next idle and every touch return the spa
 * standby clip from GameData, and a pose request clears the static stand flag and picks a random
 * pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceMorphBrideAnimData : ISceneAnimationData
{
	public static bool isPlayStand = false;

	private List<CCAnimationData> m_basicData;
	private List<CCAnimationData> m_PoseData;
	private int m_StandPlayTime;
	
	public FaceMorphBrideAnimData()
	{
		Init();
	}
	
	private void Init()
	{
		TabTale.Zenmenia.GameData gameData = TabTale.Zenmenia.GameData.Instance;
		m_basicData = new List<CCAnimationData>(){
			gameData.CA_Spa_Standby
		};
	}

	public CCAnimationData GetNextAnimData()
	{
		return m_basicData[0];
	}

	public CCAnimationData GetTouchData(CharacterPart part)
	{
		return TabTale.Zenmenia.GameData.Instance.CA_Spa_Standby;
	}

	public CCAnimationData GetPoseAnimData()
	{
		isPlayStand = false;
		int index = Random.Range(0, m_PoseData.Count);
		return m_PoseData[index];
	}
}
