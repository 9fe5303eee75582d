/*
 * A selectable face-morph option in a scrolling list. Create loads the category's button prefab
 * under a parent, and Init sets its category, texture index and icon. A click on a locked button
 * only calls ShowRV on its DressButtonState overlay. Any other click marks the button selected and
 * raises onItemClick, which leaves its owner to deselect the previous choice. InitState adds that
 * overlay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class FaceMorphItemButton : CCScrollDragButton
{
	#region property
	
	//底板
	[SerializeField]
	private Image m_button;
	//选中后的边框
	[SerializeField]
	private Image m_select;
	//中心的图标
	[SerializeField]
	private Image m_icon;
	//是否是选中的
	bool _Select;
	
	int _index;
	FaceMorphType _type;

	public System.Action<FaceMorphItemButton> onItemClick = delegate { };
	
	public int index
	{
		get { return _index; }
	}
	public FaceMorphType type
	{
		get { return _type; }
	}
	
	public bool select
	{
		// Shows or hides the selection frame together with the flag.
		set { _Select=value; m_select.gameObject.SetActive(value);}
		get { return _Select; }
	}

	DressButtonState m_StateControl;
	#endregion

	#region action
	//静态方法:按类型的方式创建按钮
	
	public static FaceMorphItemButton Create(FaceMorphType category, int textureIndex, Transform parent)
	{
		FaceMorphItemButton item = CCLoad.Load<FaceMorphItemButton>(category.GetButtonPrefabsName(), parent) ;
		item.Init(category, textureIndex);
		return item;
	}
	
	protected override void OnButtonPress(bool press)
	{
		float scaleFactor = press ? 1.1f : 1f;
		if (m_UsePressAnim)
		{
			m_icon.transform.localScale = Vector3.one * scaleFactor;
		}
		
		onPress(this, press);
	}
	
	protected override void OnButtonClick()
	{
		// A locked item does not select itself or raise onItemClick; the overlay handles the
		// prompt.
		if (m_StateControl != null && m_StateControl.IsLocked)
		{
			m_StateControl.ShowRV();
			return;
		}

		if (select)
		{
			return;
		}
		select = true;
		
		base.OnButtonClick ();
		//透出选中事件
		onItemClick(this);
	}
	#endregion
	
	// Use this for initialization
	public void Init(FaceMorphType pCategory, int pIndex)
	{
		_type = pCategory;
		_index = pIndex;
		
		// The base image is made fully transparent, so only the icon shows.
		CCTool.SetImageAlpha(m_button, 0);
		
		CCLoad.SetSprite(m_icon, pCategory.GetItemSpritePath(pIndex), true);
	}	

	public void InitState(bool pForeverLock, bool pIsRVLovk, string pKey)
	{
		m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state_nomat", transform);
		m_StateControl.transform.SetLocal_Y(10);
		m_StateControl.InitRVInfo (GameProductID.AllItems, pKey, pForeverLock);
	}
}
