/*
 * Runs the makeup scene's menus. Init creates one tab per category in MakeupData, locks some tabs
 * behind a rewarded offer outside the default version, and auto-selects the first tab. Selecting a
 * tab starts a coroutine that slides the item grid away, rebuilds it with that category's item
 * buttons plus a clear button, and dispatches categoryChangeSignal. It then restarts the drag
 * guide. Item clicks dispatch categoryItemChangeSignal and drive the position guide.
 * MakeupAnimationData reads m_SelectedCategoryButton from this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class MakeupUIControl : GameView {
    [SerializeField]
    private CCScrollControl m_CategoryScroll;

    [SerializeField]
    private CCScrollControl m_ItemScroll;

    [SerializeField]
    private MakeupClearControl m_ClearControl;

    [SerializeField]
    private MakeupGuideControl m_GuideControl;

    [SerializeField]
    private Transform m_TopTransform;

	public MakeupCategoryButton m_SelectedCategoryButton;

	private MakeupItemButton m_SelectedItemButton;

    private MakeupItemButton m_CategoryDefaultItemButton;

    private List<MakeupItemButton> m_ButtonList = new List<MakeupItemButton>();

    [Inject]
    public MakeupCategoryChangeSignal categoryChangeSignal { get; set; }

    [Inject]
    public MakeupCategoryItemChangeSignal categoryItemChangeSignal { get; set; }

    [Inject]
    public GameMainController m_MainControl { get; set; }

    [Inject]
    public MakeupData m_MakeupData { get; set; }

	public void Init()
	{
        InitCategories();
	}

	private void InitCategories()
	{
		List<MakeupCategoryTypeData> categoryList = m_MakeupData.CategoryList;
        MakeupCategoryButton defaultButton = null;
		for (int i = 0; i < categoryList.Count; i++)
		{
			MakeupCategoryButton button = MakeupCategoryButton.Create(categoryList[i], m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            if (defaultButton == null)
            {
                // The first created button becomes the default tab.
                defaultButton = button;
            } 
            if(!GameData.Instance.IsDefaultVersion){
                 // Outside the default version the tabs at positions 1, 3 and 4 get a lock keyed
                 // "{scene name}_{category type}", which is opened through the rewarded offer.
                 if(i==1||i==3||i==4){
                string key = string.Format("{0}_{1}",GameSceneID.MakeUp.GetFlurrySceneName(),categoryList[i].type.ToString());
                button.SetLockState(false,key);
             }
            }
		}
		m_CategoryScroll.InitSize();

        // With no categories defaultButton stays null and equals the still-null selection, so the
        // call returns at once and no tab is selected.
        OnDefaultCategoryClick(defaultButton);
	}

    private void OnDefaultCategoryClick(MakeupCategoryButton button)
    {
        // Reselecting the current tab returns early, so the item list is not rebuilt.
        if (button == m_SelectedCategoryButton)
        {
            return;
        }

        if (m_SelectedCategoryButton != null)
        {
            m_SelectedCategoryButton.Selected = false;
        }

        m_SelectedCategoryButton = button;
        m_SelectedCategoryButton.Selected = true;
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.Data));

        string SceneName = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_"+button.Data.type;
        // Logged as "Automatically", while a user click logs the same event as "Manually".
        CCFlurry.Count("RV_Category_Open","Automatically",SceneName);

    }

	private void OnCategoryClick(MakeupCategoryButton button)
	{
		// Locked tabs never reach this method, because their button returns before invoking the
		// callback.
		if (button == m_SelectedCategoryButton)
		{
			return;
		}

		if (m_SelectedCategoryButton != null)
		{
			m_SelectedCategoryButton.Selected = false;
		}

		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;
        StartCoroutine(UpdateItemList(m_SelectedCategoryButton.Data));

        string SceneName = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_"+button.Data.type;
        CCFlurry.Count("RV_Category_Open","Manually",SceneName);
    }

    private IEnumerator UpdateItemList(MakeupCategoryTypeData data)
    {
        m_GuideControl.StopDragGuide();
        // Touch and scrolling stay off until the new items are built, which blocks taps on items
        // that are about to be removed.
        m_MainControl.SetTouchEnable(false);
        m_ItemScroll.ScrollRect.enabled = false;

        RectTransform rectTrans = m_ItemScroll.GridGroup.GetComponent<RectTransform>();

        // The old items slide down 768 units over 0.3 seconds. The wait that follows matches this
        // duration, so they are cleared only after the slide ends.
        CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768f, 0.3f, LeanTweenType.linear);


        yield return new WaitForSeconds(0.3f);

        m_ItemScroll.Clear();

        // A frame passes between clearing the old buttons and creating the new ones.
        yield return new WaitForEndOfFrame();
        InitCategoryItems(data);
        // Dispatched only after the new item buttons exist.
        categoryChangeSignal.Dispatch(data);

        yield return new WaitForEndOfFrame();

        m_ItemScroll.ScrollRect.enabled = true;
        m_MainControl.SetTouchEnable(true);

        m_GuideControl.SetGuideCategory(data.type);
        m_GuideControl.PlayDragGuideWithDelay();
    }

    private void InitCategoryItems(MakeupCategoryTypeData data)
    {
        m_ItemScroll.GridGroup.SetInfo(data.type.GetGridInfo());
		List<MakeupItemData> itemList = data.itemList;

        m_SelectedItemButton = null;
        m_CategoryDefaultItemButton = null;
        m_ButtonList.Clear();
        // Scene item state is reset on every category switch.
        SceneItemData.Instance.Clear ();
        for (int i = 0; i < itemList.Count; i++)
		{
            MakeupItemButton button = MakeupItemButton.Create(itemList[i], m_GuideControl, m_ClearControl, m_ItemScroll.GridGroup.transform);
			button.onItemClick = OnItemClick;
            
            // Matching is by reference. Since MakeupData leaves the selected and default items
            // null, both buttons normally stay null.
            if (data.selectedItemData == button.Data)
            {
                m_SelectedItemButton = button;
            }

            if (data.defaultItemData == button.Data)
            {
                m_CategoryDefaultItemButton = button;
            }
            m_ButtonList.Add(button);
		}
        // The clear button is not added to m_ButtonList, so GetDragStartPosition never picks it.
        MakeupClearButton clearButton = MakeupClearButton.CreateClearButton(m_ItemScroll.GridGroup.transform);
        // The category comes from the first item, so an empty item list throws here.
        clearButton.SetData(itemList[0].belongCategoryData, m_ClearControl, m_GuideControl);
        clearButton.onItemClick = OnItemClick;

        m_ItemScroll.InitSize();
        m_ItemScroll.SetGridEnable(true);
    }

    private void OnItemClick(MakeupItemButton button)
    {
        // Clicking the selected button again deselects it and falls back to the default button,
        // which may be null.
        m_SelectedItemButton = (m_SelectedItemButton != button) ? button : null;
        if (m_SelectedItemButton == null)
        {
            m_SelectedItemButton = m_CategoryDefaultItemButton;
        }

        if (button != null)
        {
            // The clicked button's data is dispatched even when the click deselected it. Only a
            // null argument, as sent at the end of a cheek drag, dispatches null.
            categoryItemChangeSignal.Dispatch(button.Data);
            this.PlayGuide(button.Data.belongCategoryData.type, button.Data.textureIndex);
        }
        else
        {
            categoryItemChangeSignal.Dispatch(null);
            m_GuideControl.Stop();
        }
    }

    private void PlayGuide(MakeupCategoryType category, int index)
    {
        // None stops the guide. Any other category plays the position guide for the item's
        // textureIndex.
        if (category == MakeupCategoryType.None)
        {
            m_GuideControl.Stop();
            return;
        }

        m_GuideControl.PlayPosGuide(category, index);
    }

    public Transform GetDragStartPosition()
    {
        // Returns the item button closest in height to m_TopTransform. Tops at y 5 and items at
        // 4.2 and 3.0 pick the one at 4.2 (gap 0.8). The strict comparison keeps the first button
        // on a tie, and the result is null when the list is empty or every gap is 1000 or more.
        float minDelta = 1000f;
        Transform tHotPoint = null;
        foreach (var item in m_ButtonList)
        {
            float delta = Mathf.Abs(m_TopTransform.position.y - item.transform.position.y);
            if (delta < minDelta)
            {
                minDelta = delta;
                tHotPoint = item.transform;
            }
        }

        return tHotPoint;
    }
}
