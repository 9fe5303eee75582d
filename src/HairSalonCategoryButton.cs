/*
 * Category tab for one hair-salon step that swaps its background and icon sprites between selected
 * and unselected, and reports clicks through onCategoryClick. In non-default versions, the
 * HairBack and HeadDress tabs load a ButtonStateControl at Start. While that control reports
 * locked, a click shows its RV prompt instead of selecting the tab. Clicks on an already selected
 * tab are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TabTale.Zenmenia;

public class HairSalonCategoryButton : CCButton
{
    [SerializeField]
    private Sprite m_Selected;

    [SerializeField]
    private Sprite m_UnSelected;

    [SerializeField]
    private Image m_icon;

    public Sprite m_IconSelected;
    public Sprite m_IconUnSelected;

    public HairSalonStepType m_stepType;

    private Image m_Background;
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

    public bool InSelected = false;
    private ButtonStateControl m_StateControl;

    protected override void OnButtonClick()
    {
        // The lock check comes first, so a locked tab is not selected.
        if (!GameData.Instance.IsDefaultVersion && m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        if (!InSelected)
        {
            base.OnButtonClick();
            onCategoryClick.Invoke(this);
        }
    }

    public void SetSelected()
    {
        background.sprite = m_Selected;
        m_icon.sprite = m_IconSelected;
        InSelected = true;
    }

    public void SetUnSeclected()
    {
        background.sprite = m_UnSelected;
        m_icon.sprite = m_IconUnSelected;
        InSelected = false;
    }

    protected override void Start()
    {
        if (NeedRVLock)
        {
            // The key is the scene's Flurry name, an underscore and the step name, for example the
            // scene name followed by "_HairBack".
            string key = GameData.Instance.CurSceneID.GetFlurrySceneName() + "_" + m_stepType.ToString();
            SetLockState(false, key);
        }
        base.Start();
    }

    private bool NeedRVLock
    {
        get
        {
            return !GameData.Instance.IsDefaultVersion && (m_stepType == HairSalonStepType.HairBack || m_stepType == HairSalonStepType.HeadDress);
        }
    }

    public void SetLockState(bool foreverLock, string key)
    {
        // Loads the state control under this transform and sets it up with the NoAds product and
        // the given key.
        m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", transform);
        m_StateControl.InitRVInfo(GameProductID.NoAds, key, foreverLock);
    }

    /// <summary>
    /// The empty default delegate lets Invoke run without a null check when no handler has been
    /// added.
    /// </summary>
    public Action<HairSalonCategoryButton> onCategoryClick = delegate { };
}
