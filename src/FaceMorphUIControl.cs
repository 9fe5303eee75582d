/*
 * Builds the face-morph menu: a row of category buttons and, for the chosen category, a grid of
 * item buttons. Choosing a category deselects the previous one and runs UpdateItemList. That
 * coroutine blocks touch, slides the old grid away, clears it and rebuilds it, and the item whose
 * index matches the main character's stored morph starts selected. Item clicks are passed on
 * through onItemClick. m_FreeList remembers which items had no lock, so clicks on them can be
 * counted. Init needs the injected character manager, so it runs from Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using TabTale;

public class FaceMorphUIControl : GameView
{
	#region member
	
	//分类按钮组
	[SerializeField]
	private CCScrollControl m_CategoryScroll;
	
	//分类物品按钮组
	[SerializeField]
	private CCScrollControl m_ItemScroll;
	
	//当前选择的分类按钮
	FaceMorphCategoryButton m_SelectedCategoryButton;
	//当前选择的物品按钮
	FaceMorphItemButton m_SelectedItemButton;
	
	//点中后的相应事件
	public System.Action<FaceMorphItemButton> onItemClick = delegate { };
	
	/// <summary>
	/// Morph state of the main character's body; it decides which item starts selected.
	/// </summary>
	CCCharacterMorphData m_MorphData;

	/// <summary>
	/// Names of the unlocked items in the current grid, rebuilt on each category change.
	/// </summary>
	List<string> m_FreeList = new List<string>();
	#endregion

	#region inject

	[Inject]
	public MakeupCategoryItemChangeSignal categoryItemChangeSignal { get; set; }
	
	[Inject]
	public GameMainController m_MainControl { get; set; }
	
	[Inject]
	public CCCharacterManager m_CharacterManger { get; set; }
	#endregion

	#region UnityEngine
	
	protected override void Start()
	{	
		base.Start();

		Init();

	}
	#endregion

	#region UIntreface
	
	public void Init()
	{
		m_MorphData = m_CharacterManger.MainCharacter.Dress.body.m_MorphData;

		InitCategories();
	}
	
	#endregion

	private void InitCategories()
	{
		FaceMorphType[] categories = new FaceMorphType[] { FaceMorphType.EyeColor, FaceMorphType.a_Color, FaceMorphType.b_Face,
			FaceMorphType.EyeBrow, FaceMorphType.c_Eye, FaceMorphType.d_Nose, FaceMorphType.e_Mouth};
		// EyeColor, the first category, is loaded without a click.
		FaceMorphType defaultType = categories[0];
		
		int sceneIndex = 0;
		foreach (FaceMorphType category in categories)
		{		
			FaceMorphCategoryButton button = FaceMorphCategoryButton.Create(category, m_CategoryScroll.GridGroup.transform);
			button.onCategoryClick = OnCategoryClick;

			if (button.m_Category == defaultType)
			{
				LoadDefaultCategory(button);
			}

			// morph  rv scene index 1, 3, 4
			if (!TabTale.Zenmenia.GameData.Instance.IsDefaultVersion)
			{
				// sceneIndex counts categories, so in non-default versions positions 1, 3 and 4
				// (a_Color, EyeBrow and c_Eye) get a lock keyed by scene name and category.
				if (sceneIndex == 1 || sceneIndex == 3 || sceneIndex == 4)
				{
					string sceneName = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName();
					string key = sceneName + "_" + CCEnum.Get(button.m_Category);
					button.SetLockState(false, key);
				}
			}

			sceneIndex ++;
		}
		
		m_CategoryScroll.InitSize();
	}

	void LoadDefaultCategory(FaceMorphCategoryButton button)
	{
		//flurry
		string sceneName = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName();
		string key = sceneName + "_" + CCEnum.Get(button.m_Category);
		// The automatic open is counted before the selection check, so it is recorded even when
		// this button is already selected.
		CCFlurry.Count("RV_Category_Open", new object[] { "Automatically", key });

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

		StartCoroutine(UpdateItemList(m_SelectedCategoryButton.m_Category));
	}
	
	IEnumerator UpdateItemList(FaceMorphType category)
	{
		m_MainControl.SetTouchEnable(false);
		m_ItemScroll.ScrollRect.enabled = false;
		
		RectTransform rectTrans = m_ItemScroll.GridGroup.GetComponent<RectTransform>();
		// Both callers set the selected button before they start this coroutine. The old grid
		// therefore always slides down by 768 over 0.3 seconds and is cleared before the new items
		// are built.
		if (m_SelectedCategoryButton != null)
		{
			CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject, -768, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds(0.3f);
			m_ItemScroll.Clear();
			yield return new WaitForEndOfFrame();

		}
		
		InitCategoryItems(category);
		
		// Scrolling and touch come back only one frame after the items are built.
		yield return new WaitForEndOfFrame(); 
		
		m_ItemScroll.ScrollRect.enabled = true;

		m_MainControl.SetTouchEnable(true);
	}
	
	void InitCategoryItems(FaceMorphType category)
	{
		List<int> tmpList = category.GetSortList();
		int itemCount = tmpList.Count;
		int selectedItemIndex = m_MorphData.GetMorphIndex(category);
		m_FreeList.Clear();
		
		for(int i=0; i<itemCount; i++)
		{
			int textureIndex = tmpList[i];
			
			FaceMorphItemButton button = FaceMorphItemButton.Create(category, textureIndex, m_ItemScroll.GridGroup.transform);
			button.onItemClick = OnItemClick;

			if (button.index == selectedItemIndex)
			{
				button.select = true;
				m_SelectedItemButton = button;
			}
			else
			{
				button.select = false;
			}

			// RV keys and the mouth rules use this 1-based position, while the modulo rule below
			// uses the 0-based i.
			int index = i + 1;
			string key = category.GetRVKey(index);
			button.name = key;

			if (TabTale.Zenmenia.GameData.Instance.IsDefaultVersion)
			{
				if (category == FaceMorphType.e_Mouth)
				{
					// Mouth items 1 and 5 get InitState(false, true), items 3 and 6 get
					// InitState(true, false), and the rest are free.
					if (index == 1 || index == 5)
					{
						button.InitState(false, true, key);
					}
					else if (index == 3 || index == 6)
					{
						button.InitState(true, false, key);
					}
					else
					{
						m_FreeList.Add(key);
					}
				}
				else
				{
					// Other categories repeat a pattern of three: i = 0 is free, i = 4 gives mod 1
					// and InitState(false, true), and i = 5 gives mod 2 and InitState(true,
					// false).
					int mod = i % 3;
					if (mod == 1)
					{
						button.InitState(false, true, key);
					}
					else if (mod == 2)
					{
						button.InitState(true, false, key);
					}
					else
					{
						m_FreeList.Add(key);
					}
				}
			}
		}

		m_ItemScroll.InitSize();
		m_ItemScroll.SetGridEnable(true);
	}
	
	//底层发过来的事件
	private void OnCategoryClick(FaceMorphCategoryButton button)
	{
		if (button == m_SelectedCategoryButton)
		{
			return;
		}

		//flurry
		string sceneName = TabTale.Zenmenia.GameData.Instance.CurSceneID.GetFlurrySceneName();
		string key = sceneName + "_" + CCEnum.Get(button.m_Category);
		CCFlurry.Count("RV_Category_Open", new object[] { "Manually", key });

		if (m_SelectedCategoryButton != null)
		{
			m_SelectedCategoryButton.Selected = false;
		}												
		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;

		StartCoroutine(UpdateItemList(m_SelectedCategoryButton.m_Category));
	}

	private void OnItemClick(FaceMorphItemButton button)
	{
		if (m_SelectedItemButton == button)
		{
			return;
		}

		// The clicked button has already selected itself, so only the previous one is cleared
		// here.
		if (m_SelectedItemButton != null && m_SelectedItemButton != button)
		{
			m_SelectedItemButton.select = false;
		}													
		m_SelectedItemButton = button;
		onItemClick(button);

		// Button names equal the RV keys set in InitCategoryItems, so this matches only the
		// unlocked items.
		if (m_FreeList.Contains(button.name))
		{
			CCFlurry.Count("RV_Category_Free_Item_Clicked", new object[] { "clicked", button.name });
		}
	}
}
