/*
 * Lazily created singleton holding the dress catalogue: for each dress type, how many items each
 * category has, which category tabs are shown, and a short list of items to ignore. Its methods
 * build default outfits and random outfits from those counts, drawing each random index with an
 * upper bound of count plus one. Lookups return 0, null or an empty list for types or categories
 * they do not know.
 */
using System.Collections.Generic;
using UnityEngine;

public class DressData
{
    private Dictionary<DressType, Dictionary<DressCategory, int>> m_DressCount;       //场景类型 部件类型 数量

    private Dictionary<DressType, List<DressCategory>> m_DressCategoryDict;

    private Dictionary<DressType, List<DressCategory>> m_DressAcessoryDict;

    private List<CCDressItemData> m_IgnoreList;

    /// <summary>
    /// Static, so it is shared independently of the Instance singleton; starts as Girl.
    /// </summary>
    public static DressType CurDressScene = DressType.Girl;

    public bool EnterPersonalShop = false;

	public DressData ()
	{
	    // Counts, categories and the ignore list are all built here, so every lookup sees filled
	    // collections.
	    this.Init();
	    this.InitCategory();
	    this.InitIgnoreList();
	}

    private static DressData _this = null;

    public static DressData Instance
    {
        get
        {
            if(_this == null)
            {
                _this = new DressData();
            }
            return _this;
        }
    }

    private void Init()
    {
        m_DressCount = new Dictionary<DressType, Dictionary<DressCategory, int>>();

        Dictionary<DressCategory, int> girlItemCount = new Dictionary<DressCategory, int>();
        girlItemCount.Add(DressCategory.Dress, 12);
        girlItemCount.Add(DressCategory.Top, 12);
        girlItemCount.Add(DressCategory.Shoes, 12);
        girlItemCount.Add(DressCategory.Bottom, 12);
        girlItemCount.Add(DressCategory.Earrings, 8);
        girlItemCount.Add(DressCategory.Necklace, 8);

        m_DressCount.Add(DressType.Girl, girlItemCount);

        Dictionary<DressCategory, int> boyItemCount = new Dictionary<DressCategory, int>();
        boyItemCount.Add(DressCategory.Hair, 6);
        boyItemCount.Add(DressCategory.Body, 4);
        boyItemCount.Add(DressCategory.Shoes, 6);
        boyItemCount.Add(DressCategory.Suit, 6);
        boyItemCount.Add(DressCategory.Tie, 6);
        m_DressCount.Add(DressType.Boy, boyItemCount);
    }

    /// <summary>
    /// GownDesign has tabs here but no entry in m_DressCount, so GetCount returns 0 for each of its
    /// categories.
    /// </summary>
    private void InitCategory()
    {
        m_DressCategoryDict = new Dictionary<DressType, List<DressCategory>>();
        
        List<DressCategory> girlList = new List<DressCategory>() { DressCategory.Dress, DressCategory.Top, DressCategory.Bottom,
            DressCategory.Shoes, DressCategory.Acessory};
        m_DressCategoryDict.Add(DressType.Girl, girlList);

        List<DressCategory> boyList = new List<DressCategory>() { DressCategory.Suit, DressCategory.Hair, DressCategory.Body, 
            DressCategory.Tie, DressCategory.Shoes};
        m_DressCategoryDict.Add(DressType.Boy, boyList);    
        
        List<DressCategory> godwnDesignList = new List<DressCategory>() { DressCategory.Top,DressCategory.Bottom,DressCategory.Sleeve,DressCategory.Belt,
        DressCategory.Corsage};
        m_DressCategoryDict.Add(DressType.GownDesign, godwnDesignList);    
 
    }

    public DressCategory[] GetSceneCategory(DressType scene)
    {
        // Returns a new array on each call, or null for a type with no list.
        if (m_DressCategoryDict.ContainsKey(scene))
            return m_DressCategoryDict[scene].ToArray();
        return null;
    }

    public List<DressCategory> GetAcessory(DressType scene)
    {
        // Keeps only categories that have counts for this scene and that IsAcessory accepts: Girl
        // yields Earrings and Necklace, Boy an empty list.
        List<DressCategory> dress = new List<DressCategory>();
        if (m_DressCount.ContainsKey(scene))
        {
            Dictionary<DressCategory, int> category = m_DressCount[scene];
            foreach (var keyValue in category)
            {
                DressCategory cate = keyValue.Key;
                if (cate.IsAcessory())
                    dress.Add(cate);
            }
        }
        return dress;
    }

    public int GetCount(DressType scene, DressCategory category)
    {
        // Zero for an unknown scene or a category without a count; e.g. Girl Shoes gives 12 and
        // Boy Dress gives 0.
        if (!m_DressCount.ContainsKey(scene))
            return 0;
        Dictionary<DressCategory, int> _category = m_DressCount[scene]; 
        if (!_category.ContainsKey(category))
            return 0;
        return _category[category];
    }
    public static bool EnableColor(DressCategory category)
    {
        // Only None and Tattoo have colours disabled.
        if (category == DressCategory.None || category == DressCategory.Tattoo)
            return false;
        return true;
    }

    public static List<CCDressItemData> GetBasicDressData(DressType _Scene = DressType.Girl)
    {
        // Default outfits, every item at colour index 1; a type without a case gets an empty list.
        List<CCDressItemData> List = new List<CCDressItemData>();
        switch (_Scene)
        {
            case DressType.Girl:
                List.Add(new CCDressItemData(DressType.Girl, DressCategory.HairBack, 7, 1));
                List.Add(new CCDressItemData(DressType.Girl, DressCategory.HairFront, 4, 1));
                List.Add(new CCDressItemData(DressType.Girl, DressCategory.Top, 3, 1));
                List.Add(new CCDressItemData(DressType.Girl, DressCategory.Bottom, 1, 1));
                List.Add(new CCDressItemData(DressType.Girl, DressCategory.Shoes, 3, 1));
                break;
            case DressType.Boy:
                List.Add(new CCDressItemData(DressType.Boy, DressCategory.Hair, 1, 1));
                List.Add(new CCDressItemData(DressType.Boy, DressCategory.Suit, 1, 1));
                List.Add(new CCDressItemData(DressType.Boy, DressCategory.Body, 1, 1));
                List.Add(new CCDressItemData(DressType.Boy, DressCategory.Shoes, 1, 1));
                break;
        }
        return List;
    }

    public List<CCDressItemData> GetRandomDressData(DressType _SceneType, int rejectFront = 0, int rejectBack = 0)
    {
        List<CCDressItemData> newList = new List<CCDressItemData>();
        List<DressCategory> removeList = new List<DressCategory>();
        if (_SceneType == DressType.Girl)
        {
            removeList.Add(DressCategory.Earrings);
            removeList.Add(DressCategory.Necklace);
            removeList.Add(DressCategory.Shoes);
            // The coin flip adds either a Dress or Top plus Bottom, never both.
            if (CCRandom.Bool)
            {
                removeList.Add(DressCategory.Dress);
            }
            else
            {
                removeList.Add(DressCategory.Top);
                removeList.Add(DressCategory.Bottom);
            }

            int indexFront = 0;
            // Redraws until the front hair index differs from rejectFront; the back hair loop does
            // the same with rejectBack.
            do
            {
                indexFront = CCRandom.Range(1, 9);
            } while (indexFront == rejectFront);
            int indexBack = 0;
            do
            {
                indexBack = CCRandom.Range(1, 9);
            } while (indexBack == rejectBack);

            CCDressItemData HairFront = new CCDressItemData(_SceneType, DressCategory.HairFront, indexFront, 1);
            CCDressItemData HairBack = new CCDressItemData(_SceneType, DressCategory.HairBack, indexBack, 1);
            newList.Add(HairFront);
            newList.Add(HairBack);
        }
        else if (_SceneType == DressType.Boy)
        {
            removeList.Add(DressCategory.Shoes);
            removeList.Add(DressCategory.Tie);
            removeList.Add(DressCategory.Hair);
            removeList.Add(DressCategory.Body);
            removeList.Add(DressCategory.Suit);
        }
        // Each category gets a random item index from Range(1, count + 1), e.g. Range(1, 13) for
        // Girl Shoes, always at colour 1; hair entries come first in the list.
        for (int i = 0; i < removeList.Count; i++)
        {
            DressCategory category = removeList[i];
            int index = CCRandom.Range(1, GetCount(_SceneType, category) + 1);
            int color = CCRandom.Range(1, _SceneType.GetColorCount(category) + 1);
            newList.Add(new CCDressItemData(_SceneType, category, index, 1));
        }
        return newList;
    }

    public List<CCDressItemData> GetRandomDressDataWithRemove(DressType _SceneType, List<CCDressItemData> outList)
    {
        List<DressCategory> removeList = new List<DressCategory>();

        // Shoes is always rerolled, plus either Dress (randomhat 0) or Top and Bottom (randomhat
        // 1).
        removeList.Add(DressCategory.Shoes);
        int randomhat = CCRandom.Range(0, 2);
        if (randomhat == 0) removeList.Add(DressCategory.Dress);
        else if (randomhat == 1)
        {
            removeList.Add(DressCategory.Top);
            removeList.Add(DressCategory.Bottom);
        }

        List<CCDressItemData> newList = new List<CCDressItemData>();
        // Hair is added first with a random index and a colour drawn from Range(1, 10).
        int indexHair = CCRandom.Range(1, GetCount(_SceneType, DressCategory.Hair) + 1);
        int randomColor = CCRandom.Range(1, 10);
        CCDressItemData newHair = new CCDressItemData(_SceneType, DressCategory.Hair, indexHair, randomColor);
        newList.Add(newHair);

        foreach (DressCategory category in removeList)
        {
            // Placeholder when outList holds no item of this category; its index 1 is then the one
            // excluded.
            CCDressItemData randomAcessory = new CCDressItemData(_SceneType, DressCategory.Acessory, 1, 1);
            foreach (CCDressItemData outData in outList)
            {
                // There is no break, so if outList has several items of the category, the last one
                // decides the excluded index.
                if (outData.category == category)
                    randomAcessory = outData;
            }
            List<int> randomlist = new List<int>();
            for (int i = 1; i <= GetCount(_SceneType, category); i++)
            {
                randomlist.Add(i);
            }
            // Removing the current index forces a change: Girl Shoes at index 5 leaves 1 to 4 and
            // 6 to 12 to pick from.
            randomlist.Remove(randomAcessory.itemIndex);
            int randomindex = CCRandom.Range(0, randomlist.Count);
            int newIndex = randomlist[randomindex];

            newList.Add(new CCDressItemData(_SceneType, category, newIndex, 1));
        }

        return newList;
    }

    private void InitIgnoreList()
    {
        m_IgnoreList = new List<CCDressItemData>();
        m_IgnoreList.Add(new CCDressItemData(DressType.Girl, DressCategory.Veil, 6, 1));
        m_IgnoreList.Add(new CCDressItemData(DressType.Girl, DressCategory.Veil, 8, 1));
    }

    public bool GetIgnoreEnable(CCDressItemData item)
    {
        // Matches on scene, category and item index only; colour is not compared, so every colour
        // of Girl Veil 6 and 8 is ignored.
        foreach (var ignore in m_IgnoreList)
        {
            if (ignore.scene == item.scene &&
               ignore.category == item.category &&
               ignore.itemIndex == item.itemIndex)
            {
                return true;
            }
        }
        return false;
    }
}
