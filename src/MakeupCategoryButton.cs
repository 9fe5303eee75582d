/*
 * Drives one makeup category tab. Create loads the "makeup_category" prefab and fills in its icons
 * from the category data. The Selected setter swaps between the normal and selected icon and
 * background. A click goes to the onCategoryClick callback only when no lock state exists or the
 * lock is open. A locked button shows the rewarded offer instead.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MakeupCategoryButton : CCScrollDragButton
{
	private MakeupCategoryTypeData m_Data;

	[SerializeField]
	private Image m_Icon;

	[SerializeField]
	private Image m_IconSelected;

    [SerializeField]
    private Image m_Bg;

    [SerializeField]
    private Sprite m_BgSprite;

    [SerializeField]
    private Sprite m_BgSpriteSelected;

    /// <summary>
    /// The default is an empty lambda, so the callback can be invoked even when no listener has
    /// been assigned.
    /// </summary>
    public System.Action<MakeupCategoryButton> onCategoryClick = (t) =>{};
	
    public ButtonStateControl m_StateControl;
    public static MakeupCategoryButton Create(MakeupCategoryTypeData data, Transform parent)
	{
		MakeupCategoryButton button = CCLoad.Load<MakeupCategoryButton>("makeup_category", parent);
		button.InitInfo(data);

		return button;
	}

	private void InitInfo(MakeupCategoryTypeData data)
	{
        m_Data = data;
        // The GameObject name becomes the icon file name: "makeup_category_icon/makeup_icon_cheek"
        // gives "makeup_icon_cheek".
        name = Path.GetFileNameWithoutExtension(data.iconPath);
        CCLoad.SetSprite(m_Icon, data.iconPath);
		CCLoad.SetSprite(m_IconSelected, data.iconSelectedPath);
		m_IconSelected.gameObject.SetActive(false);
		m_Bg.sprite = m_BgSprite;
    }

    public MakeupCategoryTypeData Data
    {
        get
        {
            return m_Data;
        }
    }

	public bool Selected
	{
		set
		{
			if (value)
			{
				m_Icon.gameObject.SetActive(false);
				m_IconSelected.gameObject.SetActive(true);
				m_Bg.sprite = m_BgSpriteSelected;
			}
			else
			{
				m_Icon.gameObject.SetActive(true);
				m_IconSelected.gameObject.SetActive(false);
				m_Bg.sprite = m_BgSprite;
			}
		}
	}

    protected override void OnButtonClick()
    {
        // m_StateControl stays null until SetLockState runs, so unlocked buttons skip this check.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            // Returning here also skips the base click handling, so a locked tab never changes the
            // selected category.
            return;
        }
        base.OnButtonClick();

        onCategoryClick(this);

    }
    
    /// <summary>
    /// Adds a "dress_button_state" overlay as a child of this button and registers it under key
    /// with the NoAds product.
    /// </summary>
    public void SetLockState(bool foreverLock, string key)
    {
		m_StateControl= CCLoad.Load<ButtonStateControl>("dress_button_state", transform);
        m_StateControl.InitRVInfo(GameProductID.NoAds, key, foreverLock);
    }

}
