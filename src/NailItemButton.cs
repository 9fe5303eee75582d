/*
 * Base for the draggable nail tool buttons. Create loads the category's prefab, or the clear
 * button prefab, and InitInfo stores the item data before calling the overridable Init. Start
 * takes the main character and its nail control from the injected manager, and SetControl must
 * supply the collider and guide controls before any drag ends. A drag first lets the button state
 * control intercept it, then OnItemDragStart signals work or shows the guide. Subclasses apply
 * their item on move events and set m_IsUsed, which OnCCDragEnd reports through onItemFinished.
 */
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NailItemButton : CCScrollDragButton {

    protected NailItemData m_Data;
    protected ButtonStateControl m_ButtonStateControl;
    protected NailColliderControl m_ColliderControl;
    protected NailGuideControl m_GuideContorl;
    protected CCCharacterControl m_Character;
    protected CCNailControl m_NailControl;

    /// <summary>
    /// Set by subclasses when a drag changed something; reset at each OnItemDragStart.
    /// </summary>
    protected bool m_IsUsed = false;

    public string m_FlurryKey;

    /// <summary>
    /// The delegates start as empty lambdas, so Invoke needs no null check.
    /// </summary>
    public Action<NailItemButton> onItemFinished = (t) => {};
    public Action<NailCategory,bool> onItemWork = (a,b) => {};

    [Inject]
    public GameData m_GameData {get;set;}

    [Inject]
    public CCCharacterManager m_CharacterManager{get;set;}

    public NailItemData Data {
        get {
            return m_Data;
        }
    }

    public static NailItemButton Create(NailItemData _data,Transform parent)
    {
        string ButtonPath = NailCategoryExtensions.GetItemButtonPrefabsName (_data.category);
        NailItemButton itemButton = CCLoad.Load<NailItemButton> (ButtonPath, parent);
        itemButton.InitInfo (_data);
        return itemButton;
    }

    public static NailItemButton CreateClearButton(NailItemData _data,Transform parent)
    {
        NailItemButton itemButton = CCLoad.Load<NailItemButton> ("button/NailClearButton", parent);
        itemButton.InitInfo (_data);
        return itemButton;
    }

    protected void InitInfo(NailItemData _data)
    {
        m_Data = _data;
        Init ();

    }

    public void SetControl(NailColliderControl collider,NailGuideControl guideControl)
    {
        m_ColliderControl = collider;
        m_GuideContorl = guideControl;
    }

    protected override void Start ()
    {
        base.Start ();

        m_Character = m_CharacterManager.MainCharacter;
        m_NailControl = m_CharacterManager.MainCharacter.Dress.NailControl;
    }

    /// <summary>
    /// The slot type comes from index % 3. Index 3 gives 0: a free slot with its state control
    /// hidden. Index 4 gives 1: an RV slot with the last argument false. Index 5 gives 2: the same
    /// call with true, registered as Iap. Negative indices leave a remainder of zero or less and
    /// take the free branch.
    /// </summary>
    public void InitButtonState(int index,string flurrykey)
    {
        m_FlurryKey = flurrykey;

        m_ButtonStateControl = GetComponentInChildren<ButtonStateControl>();
        if (m_ButtonStateControl == null) {
            return;
        }

        // For a non-default version, the state control object is destroyed and nothing is
        // registered with SceneItemData.
        if (TabTale.Zenmenia.GameData.Instance.IsDefaultVersion == false) {
            if (m_ButtonStateControl != null) {
                Destroy (m_ButtonStateControl.gameObject);
            }
            m_ButtonStateControl = null;
            return;
        }

        int value = index % 3;
        if (value <= 0) {
            m_ButtonStateControl.gameObject.SetActive(false);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Free);
        } else if (value == 1) {
            m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, false);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Rv);
        } else if(value == 2) {
            m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, true);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Iap);
        }
    }

    protected virtual void Init()
    {

    }
    protected override void OnButtonClick ()
    {
        base.OnButtonClick ();
        if (m_ButtonStateControl != null) {
            m_ButtonStateControl.ShowRV ();
        }
        if (SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free) {
            CCFlurry.Count ("RV_Category_Free_Item_Clicked", "clicked", m_FlurryKey);
        }
    }

    protected override void OnStartDarg ()
    {
        base.OnStartDarg ();
        if (SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free) {
            CCFlurry.Count ("RV_Category_Free_Item_Clicked", "clicked", m_FlurryKey);
        }
        // When ShowRV reports true, the drag ends at once through OnCCDragEnd, so OnItemDragStart
        // never runs for it.
        if (m_ButtonStateControl != null && m_ButtonStateControl.ShowRV()) {
            OnCCDragEnd (null);
            return;
        }
        OnItemDragStart ();
    }

    protected override void OnCCDragEnd (PointerEventData eventData)
    {
        base.OnCCDragEnd (eventData);
        m_GuideContorl.HideGuide (m_Data.category);
        if (m_IsUsed)
        {
            onItemFinished.Invoke (this);
        }
        // Only the three painting categories get onItemWork(false), pairing the true they sent at
        // drag start.
        switch (m_Data.category) 
        {
            case NailCategory.Shape:
            case NailCategory.Polish:
            case NailCategory.Pattern:
                onItemWork.Invoke(m_Data.category, false);
                break;
        }
    }

    /// <summary>
    /// Painting categories announce work through onItemWork; the other categories show the guide
    /// instead.
    /// </summary>
    protected virtual void OnItemDragStart ()
    {
        m_IsUsed = false;
        switch (m_Data.category) 
        {
            case NailCategory.Shape:
            case NailCategory.Polish:
            case NailCategory.Pattern:
                onItemWork.Invoke(m_Data.category, true);
                break;
            default:
                m_GuideContorl.ShowGuide (m_Data.category);
                break;
        }
        m_GuideContorl.StopFinger ();
    }
}
