/*
 * Category tab button for the party screen: Create loads its prefab and fills in the category's
 * two icons, and the Selected setter swaps icon and background between the normal and selected
 * looks. A click opens the reward-video offer when a lock state is attached and locked. Otherwise
 * it passes the button to onCategoryClick for the owning panel to handle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PartyCategoryButton : CCButton
{
    [SerializeField]
    private PartyCategory m_Category;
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
    /// Starts as a no-op so it can be invoked without a null check; the owning panel replaces it.
    /// </summary>
    public Action<PartyCategoryButton> onCategoryClick = (t) => { };

    public PartyCategory category { get { return m_Category; } }

    public string flurryKey;
    public ButtonStateControl m_StateControl;

    public static PartyCategoryButton Create(PartyCategory category, Transform parent)
    {
        var button = CCLoad.Load<PartyCategoryButton>("button/PartyCategoryButton", parent);
        button.InitInfo(category);
        return button;
    }

    /// <summary>
    /// Leaves the button in its unselected look: only the normal icon shows and the normal
    /// background sprite is set.
    /// </summary>
    private void InitInfo(PartyCategory category)
    {
        m_Category = category;
        name = category.GetName();
        m_Icon.SetSprite(category.GetCategorySpritePath(false), false);
        m_IconSelected.SetSprite(category.GetCategorySpritePath(true), false);
        m_IconSelected.gameObject.SetActive(false);

        m_Bg.sprite = m_BgSprite;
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
        // With no lock state attached, the button always behaves as unlocked.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }

        base.OnButtonClick();
        onCategoryClick(this);
    }

    public void SetLockState(bool foreverLock, string key)
    {
        // Loads the lock-state prefab as a child of this button and keeps it for OnButtonClick to
        // check.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);
        m_StateControl.InitRVInfo(GameProductID.NoAds, key, foreverLock);
    }
}
