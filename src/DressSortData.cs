/*
 * Plain holder pairing a dress type with its items grouped by category.
 */
using System.Collections.Generic;

public class DressSortData
{
    public DressType SceneType;
    public Dictionary<DressCategory, List<CCDressItemData>> SortData;

    public DressSortData()
    {
		
    }
}
