/*
 * A category tab in the nail salon. It loads its prefab, shows a normal or selected icon and
 * background, and reports clicks through onCategoryClick. When a lock state has been attached and
 * is locked, a click shows the rewarded-video prompt instead of selecting the tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class NailCategoryButton : CCScrollDragButton
{
	/// <summary>
	/// Defaults to an empty lambda so the button can invoke it without a null check.
	/// </summary>
	public System.Action<NailCategoryButton> onCategoryClick = (t)=>{};

	NailCategory m_Category;

	public NailCategory category
	{
		get { return m_Category;}
	}

	[SerializeField]
	Image m_Icon;
	[SerializeField]
	Image m_IconSelected;

	[SerializeField]
	Image m_Bg;
	[SerializeField]
	Sprite m_BgSprite;
	[SerializeField]
	Sprite m_BgSpriteSelected;

	public static NailCategoryButton Create(NailCategory category,Transform parent)
	{
		NailCategoryButton button = CCLoad.Load<NailCategoryButton>("button/NailCategoryButton",parent);
		button.InitInfo(category);
		return button;
	}

	/// <summary>
	/// Starts in the unselected look: plain icon shown, selected icon hidden, normal background.
	/// </summary>
	void InitInfo(NailCategory category)
	{
		m_Category = category;
		name = category.GetName();
		m_Icon.SetSprite(category.GetCategorySpritePath(false),false);
		m_IconSelected.SetSprite(category.GetCategorySpritePath(true),false);
		m_IconSelected.gameObject.SetActive(false);
		m_Bg.sprite = m_BgSprite;
	}

	public bool Selected
	{
		set{
			if (value)
			{
				m_Icon.gameObject.SetActive(false);
				m_IconSelected.gameObject.SetActive(true);
				m_Bg.sprite = m_BgSpriteSelected;
			}else
			{
				m_Icon.gameObject.SetActive(true);
				m_IconSelected.gameObject.SetActive(false);
				m_Bg.sprite = m_BgSprite;
			}
		}
	}

	protected override void OnButtonClick ()
	{
		// A locked tab skips both the base click handling and the callback, so the selection stays
		// unchanged.
		if (m_StateControl != null && m_StateControl.IsLocked)
		{
			m_StateControl.ShowRV();
			return;
		}
		base.OnButtonClick();
		onCategoryClick(this);
	}

	public string flurryKey;
	public ButtonStateControl m_StateControl;

	/// <summary>
	/// Adds a DressButtonState child and configures it with the NoAds product, the given unlock key
	/// and the forever-lock flag.
	/// </summary>
	public void SetLockState(bool foreverLock,string key)
	{
		m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state",transform);
		m_StateControl.InitRVInfo(GameProductID.NoAds,key,foreverLock);
	}
}
