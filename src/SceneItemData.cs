/*
 * Singleton registry that sorts scene objects into Free, Rv and Iap lists by ButtonDropStarType.
 * Lookups then report which list an object, or an object with a given name, belongs to. Clear
 * empties all three lists.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale.Zenmenia;

public class SceneItemData
{
    /// <summary>
    /// The constructor is public, so instances other than Instance can exist, each with its own
    /// lists.
    /// </summary>
    public SceneItemData() { }
    public static readonly SceneItemData Instance = new SceneItemData();

    private List<Object> m_FreeList = new List<Object>();
    private List<Object> m_RVList = new List<Object>();
    private List<Object> m_IAPList = new List<Object>();

    public void Clear()
    {
        m_FreeList.Clear();
        m_RVList.Clear();
        m_IAPList.Clear();
    }

    /// <summary>
    /// Types other than Free, Rv and Iap, including Null, are ignored; nothing prevents adding one
    /// object twice or to several lists.
    /// </summary>
    public void AddObject(Object obj, ButtonDropStarType type)
    {
        switch (type)
        {
            case ButtonDropStarType.Free: m_FreeList.Add(obj);
                break;
            case ButtonDropStarType.Rv: m_RVList.Add(obj);
                break;
            case ButtonDropStarType.Iap: m_IAPList.Add(obj);
                break;
        }
    }

    /// <summary>
    /// Checks the lists in the order Free, Rv, Iap, so an object in several lists reports the first
    /// match; Null means it is in none.
    /// </summary>
    public ButtonDropStarType GetDropType(Object obj)
    {
        if (m_FreeList.Contains(obj)) return ButtonDropStarType.Free;
        if (m_RVList.Contains(obj)) return ButtonDropStarType.Rv;
        if (m_IAPList.Contains(obj)) return ButtonDropStarType.Iap;
        return ButtonDropStarType.Null; 
    }

    /// <summary>
    /// Compares Unity object names in the same list order, so two objects with equal names cannot
    /// be told apart and the first match wins.
    /// </summary>
    public ButtonDropStarType GetDropTypeWithName(string _name)
    {
        foreach (var item in m_FreeList)
        {
            if (item.name == _name)
                return ButtonDropStarType.Free;
        }

        foreach (var item in m_RVList)
        {
            if (item.name == _name)
                return ButtonDropStarType.Rv;
        }

        foreach (var item in m_IAPList)
        {
            if (item.name == _name)
                return ButtonDropStarType.Iap;
        }
        return ButtonDropStarType.Null;
    }
}
