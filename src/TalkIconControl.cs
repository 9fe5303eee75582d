/*
 * Collects each child TalkIconTag into a dictionary keyed by its type and hides it, so callers can
 * hide every icon and then show one by type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkIconControl : MonoBehaviour {

	Dictionary<TalkIcon,GameObject> m_IconDict;
	void Awake()
	{
		m_IconDict = new Dictionary<TalkIcon, GameObject>();
		var icons = GetComponentsInChildren<TalkIconTag>();
		foreach(var item in icons)
		{
			// Two tags with the same type make Add throw.
			m_IconDict.Add(item.type,item.gameObject);
			item.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		foreach(var item in m_IconDict)
		{
			item.Value.SetActive(false);
		}
	}

	public void ShowIcon(TalkIcon type)
	{
		if(!m_IconDict.ContainsKey(type))return;
		m_IconDict[type].SetActive(true);
	}
}

public class TalkIconTag : MonoBehaviour
{
	public TalkIcon type;
}
