/*
 * A scroll-list button for one spa step. Create loads the prefab and sets its category. A click on
 * an unselected button raises onCategoryClick, and the owner then switches the background and icon
 * through SetSelected or SetUnSeclected. A marker object, hidden in Awake, records that the step
 * is completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class SpaCategoryButton : CCScrollDragButton
{
    [SerializeField]
    private SpaCategory m_Category;

    [SerializeField]
    Sprite m_Selected;
    [SerializeField]
    Sprite m_UnSelected;

    [SerializeField]
    private UnityEngine.UI.Image m_icon;
    [SerializeField]
    private GameObject m_FinishedObj;

    private DressType m_SceneType;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check even when nothing has
    /// subscribed.
    /// </summary>
    public Action<SpaCategoryButton> onCategoryClick = (t) => { };
    public SpaCategory Category { get { return m_Category; } }

    public static SpaCategoryButton Create(SpaCategory category, Transform parent)
    {
        SpaCategoryButton _Result = CCLoad.Load<SpaCategoryButton>("spa_category", parent);
        _Result.InitInfo(category);
        return _Result;
    }

    public void InitInfo(SpaCategory category)
    {
        m_Category = category;
    }

    protected override void Awake()
    {
        base.Awake();

        // The completion marker starts hidden, so IsFinished reports false until SetFinished runs.
        m_FinishedObj.SetActive(false);
    }

    protected override void OnButtonClick()
    {
        // Clicks on the button that is already selected are ignored, so listeners fire only when
        // the selection changes.
        if (!InSelected)
        {
            base.OnButtonClick();
            onCategoryClick(this);
        }
    }


    protected Image m_Background;
    /// <summary>
    /// Finds the Image on this object on first use and caches it for later sprite swaps.
    /// </summary>
    protected Image background
    {
        get
        {
            if (m_Background == null)
            {
                m_Background = GetComponent<Image>();
            }
            return m_Background;
        }
    }

    public void SetBackground(Sprite bg)
    {
        background.sprite = bg;
    }

    public bool InSelected;
    public void SetSelected()
    {
        background.sprite = m_Selected;
        InSelected = true;

        // The icon path comes from the category alone; the scene type is passed along, but the
        // name lookup does not use it.
        string s = m_Category.GetSpriteName_Selected(m_SceneType);
        CCLoad.SetSprite(m_icon, s, false);
        m_icon.SetNativeSize();
    }

    public void SetUnSeclected()
    {
        background.sprite = m_UnSelected;
        InSelected = false;


        string s = m_Category.GetSpriteName_Normal(m_SceneType);
        CCLoad.SetSprite(m_icon, s, false);
        m_icon.SetNativeSize();
    }

    public void SetFinished()
    {
        m_FinishedObj.SetActive(true);
    }

    /// <summary>
    /// Completion is read back from the marker's active flag, so no separate field has to be kept
    /// in sync.
    /// </summary>
    public bool IsFinished()
    {
        return m_FinishedObj.activeSelf;
    }
}
