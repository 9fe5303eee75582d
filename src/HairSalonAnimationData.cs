/*
 * Chooses the character's idle animations in the hair salon. It returns the first pose once, then
 * Standby for the next two calls, and repeats. After skipPos(true) it returns only Standby, and
 * touch requests return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class HairSalonAnimationData : ISceneAnimationData
{
	private List<CCAnimationData> m_basicData;
	private List<CCAnimationData> m_PoseData;
	private int random_count = 0;
	
	int oldIndex = -1;
	
	private bool _skip_pos = false;
	
	public HairSalonAnimationData()
	{
		Init();
	}
	
	void Init()
	{
		GameData gameData = GameData.Instance;
		m_basicData = new List<CCAnimationData>(){	gameData.CA_Salon_Standby};
		m_PoseData = new List<CCAnimationData>(){	gameData.CA_Salon_Zhaojingzi,
														gameData.CA_Salon_Look};
	}
	//Passive Action
	public CCAnimationData GetNextAnimData()
	{
		int index ;
		if (_skip_pos)
		{
			index = UnityEngine.Random.Range(0,m_basicData.Count);
			return m_basicData[index];
		}
		// The counter starts at 0, so calls give pose, Standby, Standby, pose, and so on.
		if (random_count <= 0)
		{
			random_count = 2;
			return m_PoseData[0];
		}
		random_count--; 
		
		index = UnityEngine.Random.Range(0, m_basicData.Count);
		return m_basicData[index];
	}
	
	int getRandomIndex()
	{
		// Draws again until the index differs from the one returned last.
		int rndIndex = UnityEngine.Random.Range(0, m_PoseData.Count);		
		if (rndIndex != oldIndex)
		{
			oldIndex = rndIndex;
			return rndIndex;
		}
		return getRandomIndex();
	}
	
	public CCAnimationData GetTouchData(CharacterPart part)
	{
		GameData gameData = GameData.Instance;
		return null;
	}
	
	public void skipPos(bool _b)
	{
		_skip_pos = _b;
	}
}
