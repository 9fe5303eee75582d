/*
 * Builds a hair salon list button whose icon depends on category and item data, lets a drag carry
 * the item out, and reports click, drag and return events through public callbacks. Create sets
 * category, data and icon index before InitInfo reads them. Once SetLockState attaches an overlay,
 * a locked item shows the rewarded offer instead. After a drag returns, the listener decides
 * through OnDressSelected whether the item becomes selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

public class HairSalonItemButton : CCScrollDragButton
{
	/// <summary>
	/// Each callback starts as an empty lambda, so invoking it with no subscriber does nothing
	/// instead of failing.
	/// </summary>
	public Action<HairSalonItemButton> onHairItemClick = (t) => { };
	public Action<CCDragButton> onDressDragStart = (t) => { };
	public Action<HairSalonItemButton, DragMoveType> onDressDragMove = (t, d) => { };
	public Action<HairSalonItemButton, DragMoveType> onDressDragEnd = (t, d) => { };
	public Action<HairSalonItemButton, Action<bool>> onMoveBackFinish = (t, d) => { };

	public CCDressItemData hairDressData;
	public HairSalonStepType categoryStep;			// 类型
	public Color hairColor;							// 染色RGBA
	public int iconIndex = 0;
	
	[SerializeField] private GameObject m_Selected;
	[SerializeField] private Image iconImage;
	public bool m_MoveSelectSprite;

	private HairSalonButtonState m_StateControl;
	
	private GameObject Duicon;

	public Boolean InSelected;

	public GameObject selected
	{
		get { return m_Selected; }
	}

	protected override void OnButtonClick()
	{
		// While the overlay reports locked, neither the base click nor onHairItemClick runs.
		if(m_StateControl != null && m_StateControl.IsLocked)
		{
			m_StateControl.ShowRV();
			return;
		}
		base.OnButtonClick();
		onHairItemClick(this);
	}

	public static HairSalonItemButton Create(Transform parent, CCDressItemData _data, HairSalonStepType category, int pIconIndex = 0)
	{
		HairSalonItemButton _item = CCLoad.Load<HairSalonItemButton>("hair_item", parent);
		_item.categoryStep = category;
		_item.hairDressData = _data;
		// InitInfo branches on categoryStep and the dye icon reads iconIndex, so both must be set
		// before it runs.
		_item.iconIndex = pIconIndex;
		_item.InitInfo(_data);
		return _item;
	}

	public void SetSelected()
	{
		m_Selected.SetActive(true);
		InSelected = true;
	}

	public void SetUnSelected()
	{
		m_Selected.SetActive(false);
		InSelected = false;
	}

	public void InitInfo(CCDressItemData _data)
	{
		hairDressData = _data;
		// Duicon becomes the object scaled on press: the icon itself for head dress and dye, the
		// loaded comb object otherwise.
		if (categoryStep == HairSalonStepType.HeadDress)
		{
			// Head dress icons use the item index in three digits, so 7 loads girl_deco_007; dye
			// icons use iconIndex in two digits, so 3 gives hair_dye_03.
			string picName = HeadDressPath();
			iconImage.sprite = CCLoad.LoadSprite(picName);
			Duicon = iconImage.gameObject;
			iconImage.SetNativeSize();
		}
		else if (categoryStep == HairSalonStepType.HairColor)
		{
			string picName = ColorPath();
			iconImage.sprite = CCLoad.LoadSprite(picName);
			Duicon = iconImage.gameObject;
			iconImage.SetNativeSize();
		}
		else
		{
			string path = CombPath(_data);
			String spName = string.Empty;
			Duicon = CCLoad.LoadGameObject(path, transform);
			RectTransform nextH = Duicon.GetComponent<RectTransform>();
			Duicon.transform.SetLocal_Z(-2f);
			if(_data.category == DressCategory.HairFront)
			{
				nextH.SetSize(new Vector2(68f,108f));
				spName = "hairsalon_brushe_000";
			}
			if(_data.category == DressCategory.HairBack)
			{
				nextH.SetSize(new Vector2(160f,160f));
				spName = "hairsalon_brushe_001";
			}
			// The icon image moves under the loaded object and scales with it; size and brush
			// sprite are set only for front or back hair.
			iconImage.transform.SetParent(Duicon.transform);
			iconImage.sprite = CCLoad.LoadSprite(spName);
			iconImage.SetNativeSize();
		}
	}

	public void SetLockState(bool foreverLock, string key)
	{
		m_StateControl = CCLoad.Load<HairSalonButtonState>("HairSalonButtonState", transform);
		m_StateControl.foreverLock = foreverLock;
		m_StateControl.transform.SetLocal_Z(-3f);
		m_StateControl.InitRVInfo(GameProductID.AllItems, key);
	}

	private string HeadDressPath()
	{
		string path = string.Format("girl_deco_{0:D3}", hairDressData.itemIndex);
		return path;
	}

	private string ColorPath()
	{
		string path = string.Format("hair_dye_{0:D2}", iconIndex);
		return path;
	}

	private string  CombPath(CCDressItemData _data)
	{
		string path = string.Format("UI/bride/{1}/DUICON_bridge_{1}_{0:D3}_color_001", _data.itemIndex, CCEnum.Get(_data.category));
		return path;
	}

	protected override void OnButtonPress(bool press)
	{
		if(InDrag)
		{
			return;
		}
		if (InMoveBack)
		{
			return;
		}
		// Presses are ignored during a drag or the return move; a press scales Duicon to 1.1 times
		// _localScale and release restores it.
		float scaleValue = press ? 1.1f : 1f;
		if(m_UsePressAnim)
		{
			this.Duicon.transform.localScale = _localScale * scaleValue;
		}
	}
	
	private bool isMoveOut;
	public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		isMoveOut = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
		base.OnBeginDrag(eventData);
		onDressDragStart(this);
		CCSound.Play(m_SoundType);
	}
	
	protected override void OnCCDragMove(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(!InDrag)
		{
			return;
		}
		// Listeners hear every move while dragging, but the button itself only follows the pointer
		// while the scene status is Play.
		onDressDragMove(this, CurMoveType);
		if (GameMainController.SceneStaus != SceneStatus.Play)
			return;
		base.OnCCDragMove(eventData);
	}
	
	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		onDressDragEnd(this, CurMoveType);
		Duicon.transform.localScale = Vector3.one;
		base.OnCCDragEnd(eventData);
	}

	public override void MoveBackFinish()
	{
		base.MoveBackFinish();
		if(m_MoveSelectSprite)
		{
			// The selection marker is put back under this button at unit scale and stops taking
			// raycasts, so it no longer blocks clicks.
			m_Selected.transform.SetParent(transform);
			m_Selected.transform.localScale = Vector3.one;
			m_Selected.GetComponent<Image>().raycastTarget = false;
		}
		onMoveBackFinish(this, OnDressSelected);
	}

	private void OnDressSelected(bool pSelected)
	{
		if(pSelected)
		{
			SetSelected();
			selected.GetComponent<Image>().enabled = true;
		}
	}
}
