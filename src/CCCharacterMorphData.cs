/*
 * Holds one face-morph index per FaceMorphType, built from enum defaults, from a JSON array of
 * category/index pairs or at random, and written back to JSON in the same shape. Looking up a
 * missing type stores and returns its default index, so reads also fill the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class CCCharacterMorphData
{
	public Dictionary<FaceMorphType, int> m_MorphData;

	public CCCharacterMorphData()
	{
		m_MorphData = new Dictionary<FaceMorphType, int>();

		foreach (FaceMorphType _type in Enum.GetValues(typeof(FaceMorphType)))
		{
			m_MorphData.Add(_type, _type.GetDefaultIndex());
		}
	}

	public CCCharacterMorphData(JsonData jsonData)
    {
		m_MorphData = new Dictionary<FaceMorphType, int>();

		// A non-array input leaves the map empty; each type then falls back to its default on
		// first lookup.
		if(!jsonData.IsArray)
		{
			return;
		}
		
		for(int i = 0, max = jsonData.Count; i < max; ++i)
		{
			var _data = jsonData[i];
			var _category = CCTool.GetEnmu<FaceMorphType>(_data["category"].ToString());
			var _index = int.Parse(_data["index"].ToString());
			// Add throws if the same category appears twice in the array.
			m_MorphData.Add(_category, _index);
		}
    }

	public void SetGetMorph(FaceMorphType type, int index)
	{
		if(!m_MorphData.ContainsKey(type))
		{
			m_MorphData.Add(type, index);
			return;
		}

		m_MorphData[type] = index;
	}

	public int GetMorphIndex(FaceMorphType type)
	{
		if(m_MorphData.ContainsKey(type))
		{
			return m_MorphData[type];
		}
		else
		{
			int index = type.GetDefaultIndex();
			SetGetMorph(type, index);
			return index;
		}
	}

	public JsonData GetJsonData()
    {
		JsonData data = new JsonData();

		foreach(var d in m_MorphData)
		{
			JsonData temp = new JsonData();
			temp["category"] = d.Key.ToString();
			// The index is written as a string, which int.Parse in the JSON constructor reads
			// back.
			temp["index"] = d.Value.ToString();
			data.Add(temp);
		}

		return data;
    }

	public static CCCharacterMorphData CreateRandomData()
	{
		CCCharacterMorphData randomMorphs = new CCCharacterMorphData();
		foreach (FaceMorphType _type in Enum.GetValues(typeof(FaceMorphType)))
		{
			randomMorphs.SetGetMorph(_type, _type.GetRandomIndex());
		}

		return randomMorphs;
	}
}
