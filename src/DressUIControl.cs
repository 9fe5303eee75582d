/*
 * Builds the dress-up screen: a category bar, an item grid for the selected category, and the
 * handling that puts items on or takes them off the character set by SetCharacter. InitCategory
 * makes the category buttons and selects the first one, and each selection runs SetCategory, whose
 * coroutine slides the old grid away, rebuilds it through LoadItemList and GetSortList, and
 * highlights what the character already wears. In lockable categories the item buttons cycle
 * through free, RV-locked and IAP-locked slots, registered with SceneItemData so an item click can
 * look up its star type. OnItemClick toggles an item, saves the character, awards stars once per
 * item, and records per-category progress and the RV/IAP flags that GetFinishedScore and
 * GetDressScore read. Start must run before any item click, since it creates the history and
 * progress holders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using TabTale.Zenmenia;

public class DressUIControl : TabTale.GameView
{
    /// <summary>
    /// Category whose items fill the grid; read by LoadItemList, CheckSetselected and the analytics
    /// check in OnItemClick.
    /// </summary>
    private DressCategory m_DressCategory;
    /// <summary>
    /// Item buttons currently in the grid, cleared and refilled by LoadItemList and scanned by
    /// Setselected to update highlights.
    /// </summary>
    private List<DressItemButton> m_ButtonList = new List<DressItemButton>();
    /// <summary>
    /// Category button shown as selected, kept so the next selection can unselect it first.
    /// </summary>
    private DressCategoryButton m_SelectedCategory;
    /// <summary>
    /// Items that have already given stars; PlayStar adds each item once, and Start replaces the
    /// list with an empty one.
    /// </summary>
    public List<CCDressItemData> m_DressHistory;
    [SerializeField]
    private CCScrollControl m_CategoryScroll;
    [SerializeField]
    private CCScrollControl m_ItemScroll;

    /// <summary>
    /// Scene dress type set by InitCategory and used for every category, count and grid-layout
    /// lookup after it.
    /// </summary>
    private DressType m_CurSceneType;
    private CCCharacterControl m_CharacterControl;

    /// <summary>
    /// Sprites keyed by index; DestroySprite destroys each non-null one and empties the map when
    /// the view is destroyed.
    /// </summary>
    private Dictionary<int, Sprite> PlayerDesignSpr = new Dictionary<int, Sprite>();

    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public GameData m_GameDress { get; set; }
    [Inject]
    public DressColorInitSignal m_ColorInitSingal { get; set; }
    [Inject]
    public DressColorBarShowSignal m_ColorBarShowSingal { get; set; }
    [Inject]
    public DressSceneChangeDress dressChange { get; set; }
    [Inject]
    public DressSceneCategoryBtnClick dressCategoryClick { get; set; }

    /// <summary>
    /// The character must be set before the first item list finishes loading, because LoadItemList
    /// ends with CheckSetselected, which reads this character's dress, and OnItemClick adds and
    /// removes items on it.
    /// </summary>
    public void SetCharacter(CCCharacterControl character)
    {
        m_CharacterControl = character;
    }

    protected override void Start()
    {
        base.Start();
        m_DressHistory = new List<CCDressItemData>();
        // Progress holder for OnItemClick and GetFinishedScore; both dereference it, so they need
        // Start to have run first.
        m_ProcessData = new SceneProcessData<DressCategory>();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        DestroySprite();
    }

    /// <summary>
    /// Creates one button per category of the scene type, in the order DressData returns them, and
    /// selects the one matching the first entry, which starts the item list loading. The array must
    /// not be empty, since category[0] is read first. Outside the default version, the categories
    /// at positions 1, 3, 4 and later get an RV lock: with four categories, positions 1 and 3 are
    /// locked and 0 and 2 stay open.
    /// </summary>
    public void InitCategory(DressType _SceneType)
    {
        m_CurSceneType = _SceneType;
        DressCategory[] category = DressData.Instance.GetSceneCategory(m_CurSceneType);
        DressCategory first = category[0];
        int i = 0;
        foreach (var cat in category)
        {
            DressCategoryButton button = DressCategoryButton.Create(_SceneType, cat, m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            if (button.Category == first)
            {
                LoadDefaultCategory(button);
            }
            if (!TabTale.Zenmenia.GameData.Instance.IsDefaultVersion && i != 0 && i != 2)
            {
                // Key is the scene name, an underscore and the category name.
                string flurryKey = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + cat.ToString();
                button.SetLockState(false, flurryKey);
            }
            i++;
        }
        // Sized once, after every category button has been added.
        m_CategoryScroll.InitSize();
    }

    /// <summary>
    /// Same steps as OnCategoryClick, except the analytics event for a lockable category is
    /// labelled "Automatically" instead of "Manually".
    /// </summary>
    private void LoadDefaultCategory(DressCategoryButton button)
    {
        if (button.Category.GetLockEnable())
        {
            string flurryKey = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Category.ToString();
            CCFlurry.Count("RV_Category_Open", "Automatically", flurryKey);
        }
        // Unselecting the previous button first keeps only one category highlighted.
        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        button.SetSelected();
        m_SelectedCategory = button;
        SetCategory(button.Category);
        // The grid itself is rebuilt later by the coroutine that SetCategory started.
        CCDragButton.Clear();
    }

    /// <summary>
    /// Handler wired to each category button in InitCategory; the count is logged only for
    /// categories whose lock is enabled, then the new category replaces the old one.
    /// </summary>
    private void OnCategoryClick(DressCategoryButton button)
    {
        if (button.Category.GetLockEnable())
        {
            string flurryKey = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + button.Category.ToString();
            CCFlurry.Count("RV_Category_Open", "Manually", flurryKey);
        }
        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        button.SetSelected();
        m_SelectedCategory = button;
        SetCategory(button.Category);
        CCDragButton.Clear();
    }

    public void SetCategory(DressCategory category)
    {
        m_DressCategory = category;
        StartCoroutine(UpdateList());
    }

    /// <summary>
    /// Touch and scrolling stay off for the whole swap so no click reaches the grid while its
    /// buttons are cleared and rebuilt. The grid slides 768 units down over 0.3 seconds, and the
    /// wait equals the tween time so clearing starts when the slide ends. The category signal goes
    /// out last, after the new buttons exist.
    /// </summary>
    IEnumerator UpdateList()
    {
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.ScrollRect.enabled = false;
        var rectTrans = m_ItemScroll.GridGroup.GetComponent<RectTransform>();
        CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.3f);
        m_ItemScroll.Clear();
        yield return new WaitForEndOfFrame();
        LoadItemList();
        yield return new WaitForEndOfFrame();
        m_ItemScroll.ScrollRect.enabled = true;
        m_MainControl.SetTouchEnable(true);
        dressCategoryClick.Dispatch(m_DressCategory);
    }

    /// <summary>
    /// Buttons start unselected; LoadItemList calls CheckSetselected afterwards to highlight the
    /// items the character wears.
    /// </summary>
    private DressItemButton CreateItemButton(CCDressItemData _data)
    {
        DressItemButton button = DressItemButton.Create(m_ItemScroll.GridGroup.transform, _data);
        button.LoadIconPrefabs(_data);
        button.onDressItemClick = OnItemClick;
        button.SetUnSelected();
        return button;
    }

    DressItemButton m_selectedButton;
    /// <summary>
    /// Toggles one item on the character. If the character already wears this item in its category,
    /// it is removed and the color bar hidden; otherwise it replaces whatever was there, and the
    /// achievement key, color setup, stars, change signal, color bar, effect and RV/IAP flags
    /// follow. Both paths then call AddBasic, save the character, refresh highlights and mark the
    /// item's category finished in the progress data.
    /// </summary>
    private void OnItemClick(DressItemButton button)
    {
        if (button == null)
        {
            return;
        }
        CCDressItemData data = button.ItemData;
        // The star type was registered for this button in LoadItemList.
        ButtonDropStarType starType = SceneItemData.Instance.GetDropType(button.gameObject);
        CCDressItemData prevData = m_CharacterControl.Dress.GetDressItem(data.category);
        if (prevData == data)
        {
            button.SetUnSelected();
            m_CharacterControl.Dress.RemoveDress(data);
            if (DressData.EnableColor(data.category))
            {
                m_ColorBarShowSingal.Dispatch(false);
            }
        }
        else
        {
            button.SetSelected();
            m_CharacterControl.Dress.AddDress(data);
            // Example: item 5 in color 2 gives the scene text, the category text and "005_002".
            string tempStr = string.Format("{0}{1}{2:D3}_{3:D3}", m_CurSceneType.Get(), data.category.Get(), data.itemIndex, data.colorIndex);
            m_MainControl.SetDressupAchievements(tempStr);
            m_ColorInitSingal.Dispatch(data);
            PlayStar(data, starType);
            dressChange.Dispatch(data.category);
            if (DressData.EnableColor(data.category))
            {
                m_ColorBarShowSingal.Dispatch(true);
            }
            m_CharacterControl.Dress.AddDressEffect(data.category);

            // IAP is checked first; LoadItemList puts a button in at most one of the two lists.
            if (m_IapButtonList.Contains(button))
            {
                m_IapButtonClicked = true;
            }
            else if (m_RvButtonList.Contains(button))
            {
                m_RvButtonClicked = true;
            }
        }
        m_CharacterControl.Dress.AddBasic();
        m_CharacterManager.SaveCharacterDress(m_CharacterControl);
        CheckSetselected();

        // Runs for removals as well as additions.
        m_ProcessData.AddFinished(data.category);

        // Logs only free slots inside a lockable category, using the key stored on free buttons in
        // LoadItemList.
        if (m_DressCategory.GetLockEnable() && SceneItemData.Instance.GetDropType(button.gameObject) == ButtonDropStarType.Free)
        {
            CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", button.m_FlurryKey);
        }
    }

    private bool InDressHistory(CCDressItemData _data)
    {
        return m_DressHistory.Contains(_data);
    }
    /// <summary>
    /// Awards stars only the first time an item is put on during this view; later picks of the same
    /// item add nothing. Free items use the released star count, RV and IAP items the RV count, and
    /// any other drop type a flat 25.
    /// </summary>
    private void PlayStar(CCDressItemData _ItemData, ButtonDropStarType starType)
    {
        if (!InDressHistory(_ItemData))
        {
            int starCount;
            switch (starType)
            {
                case ButtonDropStarType.Free:
                    starCount = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.Released);
                    break;
                case ButtonDropStarType.Rv:
                case ButtonDropStarType.Iap:
                    starCount = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress, SceneStarState.RV);
                    break;
                default:
                    starCount = 25;
                    break;
            }
            GameSignal.Instance.ProcessBarAdd(starCount);
            m_DressHistory.Add(_ItemData);
        }
    }

    /// <summary>
    /// Highlights the button whose item equals the given one and unselects every button for which
    /// IsDiffType returns true; a button matching both checks ends up unselected because the second
    /// check runs last.
    /// </summary>
    private void Setselected(CCDressItemData _data)
    {
        foreach (DressItemButton button in m_ButtonList)
        {
            if (button.ItemData == _data)
            {
                button.SetSelected();
            }
            if (button.ItemData.IsDiffType(_data))
            {
                button.SetUnSelected();
            }
        }
    }

    /// <summary>
    /// Re-syncs the grid highlights with the character's dress. Accessory sub-categories are mapped
    /// to the Acessory tab because that tab lists every accessory sub-category together; worn items
    /// belonging to other tabs are ignored.
    /// </summary>
    private void CheckSetselected()
    {
        List<CCDressItemData> datalist = m_CharacterControl.Dress.GetDressData();
        foreach (CCDressItemData _data in datalist)
        {
            DressCategory cate = _data.category;
            if (cate.IsAcessory())
            {
                cate = DressCategory.Acessory;
            }
            if (cate == m_DressCategory)
            {
                Setselected(_data);
            }
        }
    }

    /// <summary>
    /// RV and IAP item buttons of the current grid, rebuilt with it; OnItemClick checks them to set
    /// the score flags.
    /// </summary>
    private List<DressItemButton> m_RvButtonList = new List<DressItemButton>();
    private List<DressItemButton> m_IapButtonList = new List<DressItemButton>();
    /// <summary>
    /// Sets the grid layout for this category and scene, orders the items, creates a button for
    /// each and, for lockable categories outside the default version, assigns slots in a repeating
    /// free, RV, IAP pattern. SceneItemData is cleared first so only this grid's buttons are
    /// registered.
    /// </summary>
    private void LoadItemList()
    {
        GridInfo gridInfo = m_DressCategory.GetGridInfo(m_CurSceneType);
        m_ItemScroll.GridGroup.padding = gridInfo.padding;
        m_ItemScroll.GridGroup.cellSize = gridInfo.cellSize;
        m_ItemScroll.GridGroup.spacing = gridInfo.spacing;
        m_ButtonList.Clear();
        bool enableLock = m_DressCategory.GetLockEnable();

        List<CCDressItemData> sortList = GetSortList(m_DressCategory);
        setPosition(sortList);
        SceneItemData.Instance.Clear();
        m_RvButtonList.Clear();
        m_IapButtonList.Clear();
        // Counts from 1 and advances only for lockable categories, since the continue above skips
        // the increment.
        int tempIndex = 1;
        foreach (CCDressItemData itemData in sortList)
        {
            DressItemButton button = CreateItemButton(itemData);
            m_ButtonList.Add(button);

            if (!enableLock)
            {
                continue;
            }
            if (TabTale.Zenmenia.GameData.Instance.IsDefaultVersion)
            {
            }
            else if (tempIndex != 0)
            {
                // Example: the third item gives a key ending in "_003".
                string flurryKey = string.Format("{0}_{1}_{2:D3}", TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName(), m_DressCategory.ToString(), tempIndex);
                // Positions 1, 4, 7... are free, 2, 5, 8... are RV-locked with the forever flag
                // off, and 3, 6, 9... are IAP-locked with it on.
                bool isFree = (tempIndex - 1) % 3 == 0;
                bool isRv = (tempIndex - 1) % 3 == 1;
                bool isIap = (tempIndex - 1) % 3 == 2;
                if (isFree)
                {
                    SceneItemData.Instance.AddObject(button.gameObject, ButtonDropStarType.Free);
                    button.m_FlurryKey = flurryKey;
                }
                if (isRv)
                {
                    button.SetLockState(false, flurryKey);
                    m_RvButtonList.Add(button);
                    SceneItemData.Instance.AddObject(button.gameObject, ButtonDropStarType.Rv);
                }
                else if (isIap)
                {
                    button.SetLockState(true, flurryKey);
                    m_IapButtonList.Add(button);
                    SceneItemData.Instance.AddObject(button.gameObject, ButtonDropStarType.Iap);
                }
            }
            tempIndex++;
        }
        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
        // Highlights the items the character already wears in this category.
        CheckSetselected();
    }



    /// <summary>
    /// Moves the first item after position 0 that is in the basic list for DressType.Girl to the
    /// front by swapping it with position 0, then stops. Example: [A, B, C] with only C basic
    /// becomes [C, B, A]. With no basic item after position 0 the list stays as it is.
    /// </summary>
    private void setPosition(List<CCDressItemData> sortList)
    {
        for (int i = 0; i < sortList.Count; i++)
        {
            List<CCDressItemData> basicList = DressData.GetBasicDressData(DressType.Girl);
            if (basicList.Contains(sortList[i]) && i > 0)
            {
                CCDressItemData temp = sortList[i];
                sortList[i] = sortList[0];
                sortList[0] = temp;
                break;
            }
        }
    }

    private List<CCDressItemData> GetTestSortList(DressCategory category)
    {
        List<CCDressItemData> sortList = new List<CCDressItemData>();
        List<DressCategory> categorylist = new List<DressCategory>();
        categorylist.Add(category);
        if (category == DressCategory.Acessory) { categorylist = DressData.Instance.GetAcessory(m_CurSceneType); }
        foreach (DressCategory mcategory in categorylist)
        {
            int itemcount = DressData.Instance.GetCount(m_CurSceneType, mcategory);
            for (int itemIndex = 1; itemIndex <= itemcount; itemIndex++)
            {
                int colorcount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, mcategory);
                for (int colorindex = 1; colorindex <= colorcount; colorindex++)
                {
                    CCDressItemData item = new CCDressItemData(m_CurSceneType, mcategory, itemIndex, colorindex);
                    sortList.Add(item);
                }
            }
        }
        return sortList;
    }

    /// <summary>
    /// Groups a category's items by item index: the key is the item's color-1 entry and the value
    /// lists color variants 1 to the color count. Items whose color-1 entry GetIgnoreEnable flags
    /// are left out. For Acessory, every accessory sub-category of the scene is grouped, each with
    /// its own color count.
    /// </summary>
    private Dictionary<CCDressItemData, List<CCDressItemData>> GetSourceDict(DressCategory category)
    {
        Dictionary<CCDressItemData, List<CCDressItemData>> itemDict = new Dictionary<CCDressItemData, List<CCDressItemData>>();
        List<DressCategory> categorylist = new List<DressCategory>();
        categorylist.Add(category);
        if (category == DressCategory.Acessory) { categorylist = DressData.Instance.GetAcessory(m_CurSceneType); }
        foreach (DressCategory mcategory in categorylist)
        {
            int colorcount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, mcategory);
            int itemcount = DressData.Instance.GetCount(m_CurSceneType, mcategory);
            for (int itemIndex = 1; itemIndex <= itemcount; itemIndex++)
            {
                CCDressItemData item = new CCDressItemData(m_CurSceneType, mcategory, itemIndex, 1);
                if (DressData.Instance.GetIgnoreEnable(item))
                {
                    continue;
                }
                List<CCDressItemData> itemList = new List<CCDressItemData>();
                for (int colorindex = 1; colorindex <= colorcount; colorindex++)
                {
                    CCDressItemData wear = new CCDressItemData(m_CurSceneType, mcategory, itemIndex, colorindex);
                    itemList.Add(wear);
                }
                itemDict.Add(item, itemList);
            }
        }
        return itemDict;
    }

    /// <summary>
    /// Builds the grid order. For Acessory it joins each sub-category's own order and shuffles the
    /// result in place with a fixed seed. Otherwise, with one color, every item's single variant is
    /// listed; with more colors, the list has one round per color, every item appears once per
    /// round, and each item's variants are spread over the rounds by its own permutation, so every
    /// variant appears exactly once.
    /// </summary>
    private List<CCDressItemData> GetSortList(DressCategory category)
    {
        if (category == DressCategory.Acessory)
        {
            List<CCDressItemData> sortList = new List<CCDressItemData>();
            List<DressCategory> everyCategorylist = DressData.Instance.GetAcessory(m_CurSceneType);
            foreach (DressCategory everCategory in everyCategorylist)
            {
                sortList.AddRange(GetSortList(everCategory).ToArray());
            }
            ListRandom(sortList);
            return sortList;
        }

        Dictionary<CCDressItemData, List<CCDressItemData>> itemDict = GetSourceDict(category);
        List<CCDressItemData> resultList = new List<CCDressItemData>();
        int colorCount = DressCategoryTypeExtensions.GetColorCount(m_CurSceneType, category);
        if (colorCount == 1)
        {
            foreach (KeyValuePair<CCDressItemData, List<CCDressItemData>> pair in itemDict)
            {
                foreach (CCDressItemData itemdata in pair.Value)
                {
                    resultList.Add(itemdata);
                }

            }
            return resultList;
        }

        List<CCDressItemData> basicKeys = new List<CCDressItemData>();
        foreach (KeyValuePair<CCDressItemData, List<CCDressItemData>> pair in itemDict)
        {
            basicKeys.Add(pair.Key);
        }

        // Fixed seed, so the order is the same every time the category is shown.
        System.Random rd = new System.Random(544654565);
        int itemSize = basicKeys.Count;
        // Drawing map1 advances rd before map2 is drawn, so this call's position affects map2 and
        // thus the item order.
        var map1 = GetRandomDict(colorCount, itemSize, rd);
        var map2 = GetRandomDict(itemSize, colorCount, rd);
        for (int i = 0; i < colorCount; i++)
        {
            for (int j = 0; j < itemSize; j++)
            {

                int iIndex = map1[i][j];
                CCDressItemData itemData = basicKeys[j];
                List<CCDressItemData> itemList = itemDict[itemData];
                // Example: with 2 items and 3 colors, if map2[0] is [2, 0, 1], item 0 shows its
                // variant at list index 2 in round 0, index 0 in round 1 and index 1 in round 2.
                int jIndex = map2[j][i];
                CCDressItemData newData = itemList[jIndex];
                resultList.Add(newData);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Returns keys 0 to size minus 1, each holding a fresh permutation of 0 to listsize minus 1;
    /// all rows draw from the shared rd, so rows differ and depend on call order.
    /// </summary>
    private Dictionary<int, List<int>> GetRandomDict(int size, int listsize, System.Random rd)
    {
        Dictionary<int, List<int>> resultList = new Dictionary<int, List<int>>();
        for (int i = 0; i < size; i++)
        {
            resultList.Add(i, GetRandonList(listsize, rd));
        }
        return resultList;
    }

    /// <summary>
    /// Shuffles the list in place with a fixed seed, so the same input always gives the same order,
    /// and returns that same list. System.Random.Next excludes its upper bound, so the last index
    /// is never drawn as a swap target, though it still swaps when i reaches it.
    /// </summary>
    private List<CCDressItemData> ListRandom(List<CCDressItemData> myList)
    {
        System.Random ro = new System.Random(123215);
        List<CCDressItemData> myNewList = new List<CCDressItemData>();
        int m = 0;
        for (int i = 0; i < myList.Count; i++)
        {
            m = ro.Next(0, myList.Count - 1);
            if (m != i)
            {
                CCDressItemData temp = myList[i];
                myList[i] = myList[m];
                myList[m] = temp;
            }
        }
        return myList;
    }

    /// <summary>
    /// Fisher-Yates shuffle of 0 to size minus 1: each position swaps with a random position from
    /// itself to the end, as Next excludes the upper bound. A size of 0 gives an empty list.
    /// </summary>
    private List<int> GetRandonList(int size, System.Random rd)
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < size; i++)
        {
            indexList.Add(i);
        }
        for (int i = 0; i < size; i++)
        {
            int randIndex = rd.Next(i, size);
            int temp = indexList[i];
            indexList[i] = indexList[randIndex];
            indexList[randIndex] = temp;
        }
        return indexList;
    }


    /// <summary>
    /// Created in Start; records the categories in which an item was clicked.
    /// </summary>
    private SceneProcessData<DressCategory> m_ProcessData;
    public float GetFinishedScore()
    {
        // The score is taken against the total number of categories in the scene.
        DressCategory[] everycategory = DressData.Instance.GetSceneCategory(m_CurSceneType);
        return m_ProcessData.GetFinishedScore(everycategory.Length);
    }

    /// <summary>
    /// Calling it again does nothing more, since the map is emptied after the sprites are
    /// destroyed.
    /// </summary>
    public void DestroySprite()
    {
        foreach (var sprite in PlayerDesignSpr)
        {
            if (sprite.Value != null)
            {
                Object.Destroy(sprite.Value);
            }
        }

        PlayerDesignSpr.Clear();
    }

    private Sprite GetGownSprite(int index)
    {
        if (PlayerDesignSpr.ContainsKey(index))
        {
            return PlayerDesignSpr[index];
        }
        return null;
    }

    bool m_RvButtonClicked;
    bool m_IapButtonClicked;
    /// <summary>
    /// Returns 35 if any IAP item was picked, otherwise 20 if any RV item was, otherwise 0; the
    /// amounts do not add up. The flags are only ever set in this class, so taking the item off
    /// later does not lower the score.
    /// </summary>
    public int GetDressScore()
    {
        int result = 0;
        if (m_IapButtonClicked)
        {
            result += 35;
        }
        else if (m_RvButtonClicked)
        {
            result += 20;
        }
        return result;
    }
}
