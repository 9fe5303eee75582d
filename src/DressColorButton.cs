/*
 * One swatch in the colour bar. Init binds it to an item's data, loads the swatch sprite for its
 * fixed colorIndex and may add a lock overlay. A click either calls the lock prompt or reports the
 * swatch through onColorClick. AddDress then applies the item to the injected manager's target
 * character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DressColorButton : CCButton
{
    /// <summary>
    /// Shared by all instances, it holds the last swatch passed to SetSelected so the next one can
    /// unmark it.
    /// </summary>
    private static DressColorButton m_SelectedButton;

    [SerializeField]
    private int colorIndex = 1;

    [SerializeField]
    private Image m_ImageColor;
    [SerializeField]
    private GameObject m_Selected;

    private bool InSelected
    {
        get;
        set;
    }

    public CCDressItemData dressItemData;

    private ButtonStateControl m_StateControl;

    public Action<DressColorButton> onColorClick = (t) => { };
    [Inject]
    public CCCharacterManager m_MainDress
    {
        get;
        set;
    }
    [Inject]
    public GameMainController m_MainCtrl
    {
        get;
        set;
    }

    [Inject]
    public DressSceneChangeDress dressChange
    {
        get;
        set;
    }

    protected override void Start()
    {
        base.Start();
        // Replaces the serialized m_ImageColor with this object's Image, so an Init that runs
        // before Start draws into the serialized one.
        m_ImageColor = GetComponent<Image>();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected override void OnButtonClick()
    {
        // Unlike the category tab, clicking the swatch that is already selected still fires
        // onColorClick.
        if (m_StateControl && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onColorClick(this);
    }

    public void SetSelected()
    {
        InSelected = true;
        m_Selected.SetActive(true);
        if (m_SelectedButton != this)
        {
            if (m_SelectedButton != null)
                m_SelectedButton.SetUnSeclected();          
            m_SelectedButton = this;
        }
    }

    public void SetUnSeclected()
    {
        InSelected = false;
        m_Selected.SetActive(false);
    }

    public void SetSprite(CCColorType type)
    {
        string spriteName = string.Empty;		
        m_ImageColor.sprite = CCLoad.LoadSprite(spriteName);
        m_ImageColor.SetNativeSize();
    }

    /// <summary>
    /// Dispatches the category change first, then puts the item on the character being dressed.
    /// </summary>
    public void AddDress()
    {
        dressChange.Dispatch(dressItemData.category);
        m_MainDress.TargetCharacter.Dress.AddDress(dressItemData);
    }

    //根据不同的衣服资料可以 让色盘取得对应的色盘图片
    public void Init(CCDressItemData data)
    {
        dressItemData = data;
        // Stamps this swatch's colour onto the item data before the sprite lookup and AddDress use
        // it.
        dressItemData.colorIndex = colorIndex;
        string speictName = m_MainCtrl.gameData.ChangeColorBtnSpriteName(data, colorIndex);
        m_ImageColor.sprite = CCLoad.LoadSprite(speictName);
        m_ImageColor.SetNativeSize();
        if (colorIndex == data.colorIndex)
        {
            SetSelected();
        }
        InitLock();
    }

    private void InitLock()
    {
        // Only colour slots 2 and 4 get a lock state control, which is loaded once and kept on
        // later Init calls.
        if (colorIndex == 2 || colorIndex == 4)
        {
            if (m_StateControl == null)
            {
                m_StateControl = CCLoad.Load<ButtonStateControl>("ItemButtonState", transform);
            }
            string key = dressItemData.category.ToString() + "_index_" + dressItemData.itemIndex + "_color_" + dressItemData.colorIndex;
            // With category Top, item 3 and colour 2 this gives Top_003_002, with indices
            // zero-padded to three digits.
            string LockKey = string.Format("{0}_{1:D3}_{2:D3}", dressItemData.category.ToString(), dressItemData.itemIndex, dressItemData.colorIndex);
        }
    }
}
