/*
 * Turns every guide icon on, then turns off those whose indices are in the list; a null list
 * leaves the icons as they are, and an index past the end of m_Icons throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaGuide : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_Icons;

    public void InitState(List<int> list)
    {
        if(list == null) return;
        foreach(var icon in m_Icons)
        {
            icon.SetActive(true);
        }

        foreach(var index in list)
        {
            m_Icons[index].SetActive(false);
        }
    }
	
}
