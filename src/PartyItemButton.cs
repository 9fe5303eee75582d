/*
 * Draggable party item button: Create loads its prefab and sets category, index and icon, and
 * Selected shows or hides the highlight object. A click opens the reward-video offer when a lock
 * state is attached and locked. Otherwise it passes the button to onItemClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PartyItemButton : CCScrollDragButton
{
    public static PartyItemButton Create(PartyCategory category, int index, Transform parent)
    {
        string path = "button/PartyItemButton";
        var button = CCLoad.Load<PartyItemButton>(path, parent);
        button.InitInfo(category, index);
        return button;
    }

    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private GameObject m_Selected;

    public Action<PartyItemButton> onItemClick = (t) => { };

    public PartyCategory m_Category;
    public int m_index;

    private ButtonStateControl m_StateControl;

    public string flurryKey;

    /// <summary>
    /// Calls the Init hook first so a subclass can prepare before the button is reset to unselected
    /// and its icon set.
    /// </summary>
    protected void InitInfo(PartyCategory category, int index)
    {
        Init();
        Selected = false;
        m_Category = category;
        m_index = index;
        m_Icon.SetSprite(category.GetItemSpritePath(index), true);
    }

    protected override void Start()
    {
        base.Start();
    }

    public bool Selected
    {
        set
        {
            if (value)
            {
                m_Selected.SetActive(true);
            }
            else
            {
                m_Selected.SetActive(false);
            }
        }
    }

    protected virtual void Init()
    { }


    protected override void OnButtonClick()
    {
        // Without a lock state the button always counts as unlocked.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onItemClick(this);
    }

    protected override void OnStartDarg()
    {
        base.OnStartDarg();
    }

    protected override void OnCCDragEnd(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
    }

    public void SetLockState(bool foreverLock, string key)
    {
        // Loads the lock-state prefab as a child and sets its forever-lock flag before
        // initialising it with the dance product and the dance-pack store type.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);
        m_StateControl.foreverLock = foreverLock;
        m_StateControl.InitRVInfo(GameProductID.UltimateDance, key, CCMiniStoreType.DancePack);
    }
}
