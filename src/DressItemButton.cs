/*
 * A draggable button in a scroll list that shows one dress item's icon, keeps a selected
 * highlight, and reports clicks and drags to listeners through its delegate fields. Item data is
 * stored by LoadIconPrefabs or SetIconImage, and Index, Category and SetLockState all read it.
 * SetLockState attaches a lock overlay, and while that overlay reports locked, a click opens its
 * offer instead of raising the click delegate. When a dragged button finishes moving back, the
 * listener gets a callback that can mark it selected. Four signal types used by the dress scene
 * are declared at the end.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using strange.extensions.injector;
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using UnityEngine.UI;

public class DressItemButton : CCScrollDragButton
{
    [SerializeField] GameObject m_Selected;
    [SerializeField] Image m_icon;

    [SerializeField] GameObject root;
    [Inject] public CCCharacterManager m_CharacterMgr { get; set; }
    [Inject] public GameGoldModel m_gold { get; set; }

    DressButtonState m_StateControl;

    public bool m_MoveSelectSprite = false;

    public GameObject selected { get { return m_Selected; } }
    public int Index { get { return m_ItemData.itemIndex; } }
    public DressCategory Category { get { return m_ItemData.category; } }

    [SerializeField]
    GameObject Duicon;
    GameObject DuiconBg;

    public bool InSelected = false;
    CCDressItemData m_ItemData;
    public CCDressItemData ItemData { get { return m_ItemData; } }

    public string m_FlurryKey;

    public System.Action<CCDragButton> onDressDragStart = (t)=> { };
    public System.Action<DressItemButton> onDressItemClick = (t) => { };
    public System.Action<DressItemButton, DragMoveType> onDressDragMove = (t,d) => { };
    public System.Action<DressItemButton, DragMoveType> onDressDragEnd = (t,d) => { };
    public System.Action<DressItemButton, Action<bool>> onMoveBackFinish = (t,d) => { };

    /// <summary>
    /// The _data argument is not used here. Call LoadIconPrefabs or SetIconImage afterwards,
    /// because Index, Category and SetLockState read m_ItemData and fail while it is null.
    /// </summary>
    public static DressItemButton Create(Transform parent, CCDressItemData _data)
    {
        var obj = CCLoad.Load<DressItemButton>("dress_item", parent);
        return obj;
    }

    public void LoadIconPrefabs(CCDressItemData _data)
    {
        m_ItemData = _data;
        LoadBridegroomHairBg();
        gameObject.name = _data.GetDressItemName();
        // The label is filled with an id such as "Hair_005_color_002" (category Hair, item 5,
        // colour 2) and is then hidden before the method returns.
        GetComponentInChildren<Text>().text = string.Format("{0}_{1:D3}_color_{2:D3}", _data.category, _data.itemIndex, _data.colorIndex);
        var path = _data.GetDressIconPath(gameObject.name);

        // Body icons are applied as a sprite; every other category is applied as a material from
        // the same path.
        if (Category == DressCategory.Body)
        {
            m_icon.SetSpriteWithRealPath(path, true);
        }
        else
        {
            m_icon.SetMaterialWithRealPath(path, true);
        }
        GetComponentInChildren<Text>().enabled = false;
        if (DuiconBg != null)
        {
            DuiconBg.transform.SetParent(Duicon.transform);
        }
    }

    private void LoadBridegroomHairBg()
    {
        // The extra background under root is switched on only for hair items in the Boy scene.
        // Nothing here switches it off again.
        if (m_ItemData.scene == DressType.Boy && m_ItemData.category == DressCategory.Hair)
        {
            root.SetActive(true);
        }
    }

    public void SetIconImage(CCDressItemData _data)
    {
        m_ItemData = _data;
        m_icon.gameObject.SetActive(true);
        m_icon.sprite = CCLoad.LoadSprite(_data.GetDressIconPath(gameObject.name));
        m_icon.SetNativeSize();
    }


    protected override void OnButtonPress(bool press)
    {

        // Press feedback is skipped while dragging or moving back, so it does not conflict with
        // the scale those phases set.
        if (InDrag) { return; }
        if (InMoveBack) { return; }

        // A press scales Duicon to 110% of the stored _localScale, and a release returns it to
        // 100%.
        float scale = press ? 1.1f : 1.0f;

        if (m_UsePressAnim)
        {
            Duicon.transform.localScale = _localScale * scale;
        }
    }

    public void SetLockState(bool foreverLock, string key)
    {
        // A new state overlay is loaded as a child and pushed to local z -3.
        m_StateControl = CCLoad.Load<DressButtonState>("dress_button_state", transform);
        m_StateControl.foreverLock = foreverLock;
        CCPosition.SetLocal_Z(m_StateControl.transform, -3);


        // Necklace overlays sit 20 units lower, and hair in the boy dress scene sits 10 units
        // lower.
        if (this.Category == DressCategory.Necklace)
        {
            CCPosition.SetLocal_Y(m_StateControl.transform, -20);
        }

        m_StateControl.InitRVInfo(GameProductID.AllItems, key,CCMiniStoreType.Normal);

        if (m_ItemData.category == DressCategory.Hair && GameMainController.Instance.gameData.CurSceneID == GameSceneID.Dress_Boy)
        {
            CCTransformExtensions.SetLocal_Y(m_StateControl.transform, -10);
        }
    }

    protected override void OnButtonClick()
    {
        // A locked item opens the offer and returns early, so neither the base click nor
        // onDressItemClick runs.
        if (m_StateControl != null && m_StateControl.IsLocked)
        {
            m_StateControl.ShowRV();
            return;
        }
        base.OnButtonClick();
        onDressItemClick(this);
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

    public void Switch()
    {
        if (InSelected)
        {
            SetUnSelected();
        }
        else
        {
            SetSelected();
        }
    }

    public bool EnableSelcted()
    {
        // Index 0 is the one item that cannot be selected.
        return Index != 0;
    }

    protected override void OnStartDarg()
    {
        base.OnStartDarg();
        onDressDragStart(this);
        CCSound.Play(m_SoundType);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (!InDrag) { return; }
        
        // Listeners hear every move while dragging, but the base class only moves the button while
        // the scene status is Play.
        onDressDragMove(this, CurMoveType);

        if (GameMainController.SceneStaus != SceneStatus.Play)
        {
            return;
        }

        base.OnCCDragMove(eventData);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        onDressDragEnd(this, CurMoveType);
        // Duicon is reset to unit scale, not to _localScale, before the base class finishes the
        // drag.
        Duicon.transform.localScale = UnityEngine.Vector3.one;
        base.OnCCDragEnd(eventData);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();

        if (m_MoveSelectSprite)
        {
            // The highlight is put back under this button at unit scale, with raycasts off so it
            // does not block input.
            m_Selected.transform.SetParent(transform);
            m_Selected.transform.localScale = Vector3.one;
            m_Selected.GetComponent<Image>().raycastTarget = false;
        }

        // The listener receives OnDressSelected as its callback. Passing true selects the button
        // and shows the highlight image, and passing false changes nothing.
        onMoveBackFinish(this, OnDressSelected);

    }

    void OnDressSelected(bool pSelected)
    {
        if(pSelected)
        {
            SetSelected();
            selected.GetComponent<Image>().enabled = true;
        }
    }
}

public class DressColorInitSignal : Signal<CCDressItemData> { }
public class DressColorBarShowSignal : Signal<bool> { }
public class DressSceneChangeDress : Signal<DressCategory> { }
public class DressSceneCategoryBtnClick : Signal<DressCategory> { }
