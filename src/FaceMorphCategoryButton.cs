/*
 * Category tab for the face-morph screen: Create loads the prefab under a parent and shows the
 * category's unselected icon, Selected swaps icons and background, and a click either reports the
 * category through onCategoryClick or, while locked, opens the RV prompt instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaceMorphCategoryButton : CCScrollDragButton
{
    public FaceMorphType m_Category;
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
    public ButtonStateControl m_StateControl;
    /// <summary>
    /// Defaults to an empty action so invoking it never needs a null check.
    /// </summary>
    public System.Action<FaceMorphCategoryButton> onCategoryClick = t => { };

    public static FaceMorphCategoryButton Create(FaceMorphType category, Transform parent)
    {
        var button = CCLoad.Load<FaceMorphCategoryButton>("FaceMorphCategoryButton", parent);
        button.InitInfo(category);
        return button;
    }

    private void InitInfo(FaceMorphType category)
    {
        m_Category = category;
        name = category.Get();
        CCLoad.SetSprite(m_Icon, category.GetCategorySpritePath(false), true);
        CCLoad.SetSprite(m_IconSelected, category.GetCategorySpritePath(true), true);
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
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onCategoryClick(this);
    }

    /// <summary>
    /// Each call loads a new state prefab as a child and replaces the reference; the lock is tied
    /// to the NoAds product, and foreverLock is passed through to InitRVInfo.
    /// </summary>
    public void SetLockState(bool foreverLock, string key)
    {
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);
        m_StateControl.InitRVInfo(GameProductID.NoAds, key, foreverLock);
    }
}
