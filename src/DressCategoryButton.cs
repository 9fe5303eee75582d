/*
 * Category tab button for the dress screen. Create loads the prefab, and InitInfo records the
 * scene type and category and shows the normal icon. Clicks are passed on through onCategoryClick,
 * while SetSelected and SetUnSeclected swap the background and icon sprites. Once SetLockState has
 * attached a state control that reports locked, a click calls its ShowRV instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DressCategoryButton : CCScrollDragButton
{
    [SerializeField]
    private DressCategory m_Category;
    [SerializeField]
    private Sprite m_Selected;
    [SerializeField]
    private Sprite m_UnSelected;
    [SerializeField]
    private Image m_icon;

    private DressType m_SceneType;

    private Image m_Background;
    public bool InSelected;

    public ButtonStateControl m_StateControl;

    public DressCategory Category
    {
        get { return this.m_Category; }
    }

    public static DressCategoryButton Create(DressType _SceneType,DressCategory category, Transform parent)
    {
        DressCategoryButton button = CCLoad.Load<DressCategoryButton>("dress_category", parent);
        button.InitInfo(_SceneType,category);
        return button;
    }

    /// <summary>
    /// Defaults to an empty lambda so invoking it needs no null check.
    /// </summary>
    public Action<DressCategoryButton> onCategoryClick = (t) => { };
    protected Image background
    {
        get
        {
            // Fetched once from this GameObject's Image and cached in m_Background.
            if (this.m_Background == null)
            {
                this.m_Background = GetComponent<Image>();
            }
            return this.m_Background;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnButtonClick()
    {
        if (m_StateControl && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        // Clicks on the tab that is already selected are ignored, so the callback fires only when
        // the selection changes.
        if (InSelected == false)
        {
            base.OnButtonClick();
            onCategoryClick(this);
        }
    }

    public void SetBackground(Sprite bg)
    {
        this.m_Background.sprite = bg;
    }

    public void SetSelected()
    {
        background.sprite = m_Selected;
        InSelected = true;        
        // Icon names depend on m_SceneType, so InitInfo must have run first; for a Girl Dress this
        // loads bride_category/dress_xz.
        string spriteName = m_Category.GetSpriteName_Selected(m_SceneType);
        CCLoad.SetSprite(m_icon, spriteName);
        m_icon.SetNativeSize();
    }

    public void SetUnSeclected()
    {
        background.sprite = m_UnSelected;
        InSelected = false;
        string spriteName = m_Category.GetSpriteName_Normal(m_SceneType);
        CCLoad.SetSprite(m_icon, spriteName);
        m_icon.SetNativeSize();
    }

    public void InitInfo(DressType _SceneType,DressCategory _category)
    {
        m_SceneType = _SceneType;
        m_Category = _category;        
        string spriteName = _category.GetSpriteName_Normal(_SceneType);
        CCLoad.SetSprite(m_icon, spriteName);
        m_icon.SetNativeSize();
    }

    public void SetLockState(bool foreverLock,string key)
    {
        // Loads a DressButtonState under this button and keeps it, so OnButtonClick checks its
        // IsLocked from then on.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);		
        m_StateControl.InitRVInfo(GameProductID.NoAds, key, foreverLock);
    }
}
