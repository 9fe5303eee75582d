/*
 * Builds and runs the nail salon's category tabs and item list. Init creates the five tabs and
 * auto-selects Shape. Each tab change runs UpdateItemList, which slides the old list out, loads
 * the new category's buttons and slides them in while touch is disabled. Item buttons report work
 * start and stop, which move the camera, and completion, which awards progress stars and
 * achievements once per item key. Camera moves cancel any running camera tween first, so only the
 * latest move plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NailUIControl : TabTale.GameView
{
	[SerializeField]
	CCScrollControl m_CategoryScroll;

	[SerializeField]
	CCScrollControl m_ItemScroll;

	[SerializeField]
	Transform m_CameraFar;

	[SerializeField]
	Transform m_CameraNear;

	[SerializeField]
	Transform m_CameraWork;

	[Inject]
	public GameMainController m_MainControl {get;set;}

	NailCategoryButton m_SelectedCategoryButton;

	NailColliderControl m_ColliderControl;
	NailGuideControl m_GuideControl;

	/// <summary>
	/// Keys of items already completed, so each item awards stars at most once.
	/// </summary>
	List<string> m_UsedHistory;

	/// <summary>
	/// The first button loaded into the item list, used as the guide's target position.
	/// </summary>
	NailItemButton m_GuideStartButton;

	protected override void Start()
	{
		base.Start();
	}

	public void Init()
	{
		m_ColliderControl = GetComponentInChildren<NailColliderControl>();
		m_ColliderControl.InitShapeIndex();
		m_GuideControl = GetComponentInChildren<NailGuideControl>();
		InitCategories();
		m_UsedHistory = new List<string>();
	}

	void InitCategories()
	{
		// The order matters: outside the default version, positions 1, 3 and 4 (Polish, Ring and
		// Accessory) are locked.
		List<NailCategory> categoryies = new List<NailCategory>()
		{
			NailCategory.Shape,
			NailCategory.Polish,
			NailCategory.Pattern,
			NailCategory.Ring,
			NailCategory.Accessory
		};

		int count = 0;
		foreach(NailCategory c in categoryies)
		{
			NailCategoryButton button = NailCategoryButton.Create(c,m_CategoryScroll.GridGroup.transform);
			button.onCategoryClick = OnCategoryClick;
			button.flurryKey = GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.NailSalon) + "_" + c.ToString();
			if (c == NailCategory.Shape)
			{
				OnDefaultCategoyClick(button);
			}

			if (!TabTale.Zenmenia.GameData.Instance.IsDefaultVersion)
			{
				if (count == 1 || count == 3 || count == 4)
				{
					// The lock key joins the current scene ID and the category name with an
					// underscore.
					string key = string.Format("{0}_{1}",TabTale.Zenmenia.GameData.Instance.CurSceneID.ToString(),c.ToString());
					button.SetLockState(false,key);
				}
			}
			count++;
		}
		m_CategoryScroll.InitSize();
	}

	/// <summary>
	/// Touch and scrolling stay disabled for the whole transition, and the current item data is
	/// cleared before new items load.
	/// </summary>
	IEnumerator UpdateItemList(NailCategory category)
	{
		m_GuideControl.StopFinger();
		m_MainControl.SetTouchEnable(false);
		m_ItemScroll.ScrollRect.enabled = false;
		SceneItemData.Instance.Clear();
		if (m_SelectedCategoryButton != null)
		{
			// Slides the current grid 768 units down over 0.3 s, then clears its buttons.
			CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject,-768f,0.3f);
			yield return new WaitForSeconds(0.3f);
			m_ItemScroll.Clear();
			yield return new WaitForEndOfFrame();
		}
		LoadItems(category);
		// The new grid starts offset by its own height, then slides back to 0 over 0.3 s.
		CCPosition.SetLocal_Y(m_ItemScroll.GridGroup.transform,m_ItemScroll.GridGroup.GetComponent<RectTransform>().GetHeight());
		CCAction.MoveLocalY(m_ItemScroll.GridGroup.gameObject,0,0.3f);
		yield return new WaitForSeconds(0.3f);
		yield return new WaitForEndOfFrame();
		m_ItemScroll.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable(true);
		// Relies on LoadItems having set m_GuideStartButton, so the category must yield at least
		// one item.
		m_GuideControl.ShowCategoryGuide(m_SelectedCategoryButton.category,m_GuideStartButton.transform.position);
	}

	void LoadItems(NailCategory category)
	{
		m_ItemScroll.GridGroup.SetInfo(category.GetGridInfo());
		// A sort array lists texture indices in display order. Without one, indices run from the
		// start index up to the count inclusive; for example, start 1 and count 3 give buttons for
		// textures 1, 2 and 3 at positions 0, 1 and 2.
		int[] sort = category.GetSortArray();
		if (sort != null)
		{
			int count = sort.Length;
			for (int i = 0;i < count;i++)
			{
				NailItemButton button = AddItemButton(category,sort[i],i);
				if (i == 0)
				{
					m_GuideStartButton = button;
				}
			}
		}else
		{
			int count = category.GetCount();
			int startIndex = category.GetStartIndex();
			int sortIndex = 0;
			while(startIndex <= count)
			{
				NailItemButton button = AddItemButton(category,startIndex,sortIndex);
				if (sortIndex == 0)
				{
					m_GuideStartButton = button;
				}
				startIndex ++;
				sortIndex ++;
			}
		}

		// The Shape clear button uses texture 1, the same shape NailInitControl applies by
		// default. Other categories use 0.
		int startIndex_clear = category == NailCategory.Shape ? 1 : 0;
		NailItemButton clearButton = NailItemButton.CreateClearButton(new NailItemData(category,startIndex_clear),m_ItemScroll.GridGroup.transform);
		clearButton.SetControl(m_ColliderControl,m_GuideControl);

		m_ItemScroll.InitSize();
		m_ItemScroll.SetGridEnable(true);
	}

	NailItemButton AddItemButton(NailCategory category,int textureIndex,int sortIndex)
	{
		NailItemData data = new NailItemData(category,textureIndex);
		NailItemButton button = NailItemButton.Create(data,m_ItemScroll.GridGroup.transform);
		button.onItemFinished = OnItemFinished;
		button.onItemWork = OnItemWork;
		button.SetControl(m_ColliderControl,m_GuideControl);
		// The name and the unlock state both use the 1-based list position in the data key.
		button.name = data.GetKey(sortIndex + 1);
		button.InitButtonState(sortIndex,data.GetKey(sortIndex + 1));
		return button;
	}

	/// <summary>
	/// Matches OnCategoryClick except that the analytics event is tagged Automatically instead of
	/// Manually.
	/// </summary>
	void OnDefaultCategoyClick(NailCategoryButton button)
	{
		if (button == m_SelectedCategoryButton)
		{
			return;
		}
		CCFlurry.Count("RV_Category_Open",new object[]{"Automatically",button.flurryKey});
		if (m_SelectedCategoryButton != null)
		{
			m_SelectedCategoryButton.Selected = false;
		}
		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;
		StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));

		MoveCamera(button.category);
	}

	void OnCategoryClick(NailCategoryButton button)
	{
		if (button == m_SelectedCategoryButton)
		{
			return;
		}
		CCFlurry.Count("RV_Category_Open",new object[]{"Manually",button.flurryKey});
		if (m_SelectedCategoryButton != null)
		{
			m_SelectedCategoryButton.Selected = false;
		}
		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;
		StartCoroutine(UpdateItemList(m_SelectedCategoryButton.category));

		MoveCamera(button.category);
	}

	void OnItemFinished(NailItemButton button)
	{
		if (!m_UsedHistory.Contains(button.Data.key))
		{
			m_UsedHistory.Add(button.Data.key);
			// Polish texture 1 is still recorded as used, but it gives no stars and no
			// achievement.
			if (button.Data.category == NailCategory.Polish && button.Data.texture_index == 1)
			{
				return;
			}
			int value = GetStarValue(button);
			GameSignal.Instance.ProcessBarAdd(value);
			string achivementID = button.Data.key;
			m_MainControl.SetNailSalonAchievements(achivementID);
		}
	}

	int GetStarValue(NailItemButton button)
	{
		// Free items take the Dress scene's Released star value, and RV or IAP items take its RV
		// value. Any other drop type gives 25.
		ButtonDropStarType drop_type = SceneItemData.Instance.GetDropType(button.gameObject);
		int value = 0;
		switch(drop_type)
		{
			case ButtonDropStarType.Free:
				value = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress,SceneStarState.Released);
				break;
			case ButtonDropStarType.Rv:
			case ButtonDropStarType.Iap:
				value = TabTale.Zenmenia.GameData.Instance.GetSceneStar(GameSceneID.Dress,SceneStarState.RV);
				break;
			default:
				value = 25;
				break;
		}
		return value;
	}

	void OnItemWork(NailCategory category,bool inWork)
	{
		GameObject cameraObj = Camera.main.gameObject;
		LeanTween.cancel(cameraObj);
		if (inWork)
		{
			// Moving into work, the camera goes to the work pose over 0.3 s, and the category
			// guide appears once the rotation finishes. Leaving work returns it to the near pose.
			LeanTween.moveLocal(cameraObj,m_CameraWork.position,0.3f);
			LeanTween.rotate(cameraObj,m_CameraWork.eulerAngles,0.3f).setOnComplete(() =>{
				m_GuideControl.ShowGuide(category);
			});
		}else
		{
			LeanTween.moveLocal(cameraObj,m_CameraNear.position,0.3f);
			LeanTween.rotate(cameraObj,m_CameraNear.eulerAngles,0.3f);
		}
	}

	public void MoveCamera(NailCategory category)
	{
		GameObject cameraObj = Camera.main.gameObject;
		LeanTween.cancel(cameraObj);
		Transform cameraTransform;

		// Accessory uses the far pose and every other category uses the near pose, with a linear
		// 0.5 s move and rotation.
		if (category == NailCategory.Accessory)
		{
			cameraTransform = m_CameraFar;
		}else
		{
			cameraTransform = m_CameraNear;
		}

		LeanTween.moveLocal(cameraObj,cameraTransform.position,0.5f).setEase(LeanTweenType.linear).setOnComplete(()=>{
			if (category == NailCategory.Accessory)
			{
				// The accessory guide position is set only after the camera arrives at the far
				// pose.
				m_GuideControl.InitAccessoryPosition();
			}
		});
		LeanTween.rotate(cameraObj,cameraTransform.eulerAngles,0.5f).setEase(LeanTweenType.linear);
	}
}
