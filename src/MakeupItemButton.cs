/*
 * Base makeup item button built on CCScrollDragButton. Create loads the prefab named for the
 * item's category. InitInfo then stores the data and controls, names the object after the icon
 * file and sets up the lock state before the subclass Init runs. Pointer movement is split between
 * scrolling the list and dragging the item. A drag that passes any RV or purchase lock calls the
 * virtual OnDragIconStart, OnDragIconMove and OnDragIconEnd hooks, which subclasses extend with
 * painting and character animation. Release returns the dragged transform to its slot, resets drag
 * state and restarts the delayed drag guide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
/// <summary>
/// 化妆Item按钮
/// </summary>
public class MakeupItemButton : CCScrollDragButton
{


    /// <summary>
    /// The transform that actually moves. Start hands it to the base class as the drag transform
    /// and records its parent for moving back.
    /// </summary>
    [SerializeField] protected Transform m_MoveTrans;

    protected MakeupItemData m_Data;
    protected ButtonStateControl m_ButtonStateControl;
    protected CCCharacterControl m_Character;
    protected MakeupGuideControl m_GuideControl;
    protected MakeupClearControl m_ClearControl;

    [Inject]
    public TabTale.Zenmenia.GameData m_GameData { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    public static MakeupItemButton Create(MakeupItemData data, MakeupGuideControl guide, MakeupClearControl clear, Transform parent)
    {
        string name = MakeupCategoryTypeExtentions.GetItemButtonPrefabsName(data.belongCategoryData.type);
        MakeupItemButton mb = CCLoad.Load<MakeupItemButton>(name, parent);
        mb.InitInfo(data, guide, clear);
        return mb;
    }

    protected void InitInfo(MakeupItemData data, MakeupGuideControl guide, MakeupClearControl clear)
    {
        m_Data = data;
        m_GuideControl = guide;
        m_ClearControl = clear;
        // The icon file name without directory or extension; subclasses send this name through the
        // paint end signal.
        this.name = Path.GetFileNameWithoutExtension(data.iconPath);
        InitButtonState(data.index,data.key);
        Init();
    }
    protected override void Start()
    {
        base.Start();
        m_Character = m_CharacterManager.MainCharacter;
        m_StartParent = m_MoveTrans.parent;
        m_DragTransform = m_MoveTrans;

    }

    public MakeupItemData Data
    {
        get { return m_Data; }
    }

    /// <summary>
    /// Does nothing when no ButtonStateControl child exists. In a non-default version the control
    /// is destroyed, so the item is shown without any lock.
    /// </summary>
    protected void InitButtonState(int index, string flurrykey)
    {
        m_ButtonStateControl = GetComponentInChildren<ButtonStateControl>();
        if (m_ButtonStateControl == null)
            return;
        if (!TabTale.Zenmenia.GameData.Instance.IsDefaultVersion)
        {           
            if(m_ButtonStateControl!=null)
                Destroy(m_ButtonStateControl.gameObject);
            m_ButtonStateControl = null;
            return;
        }
        // Index modulo 3 picks the lock. For example, index 4 gives 1 (an RV item), index 5 gives
        // 2 (a purchase item), and index 6 gives 0 (free, with the lock object hidden).
        int mod = index % 3;
        if (mod == 0)//free
        {
            m_ButtonStateControl.gameObject.SetActive(false);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Free);
        }
        else if (mod == 1)//RV
        {
            m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, false);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Rv);
        }
        else if (mod == 2)//IAP
        {
            m_ButtonStateControl.InitRVInfo(GameProductID.AllItems, flurrykey, true);
            SceneItemData.Instance.AddObject(gameObject, ButtonDropStarType.Iap);
        }  
    }

    protected virtual void Init()
    {
       
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        if (m_ButtonStateControl != null)
            m_ButtonStateControl.ShowRV();

        if (SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free)
        {
            CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", m_Data.key);
        }
    }
    /// <summary>
    /// Ignores the press during a drag or move back, or while m_CurDrag is held. Otherwise it
    /// claims m_CurDrag even when the scene is not in Play; in that case it only skips the press
    /// effect and the recording of start positions.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (InDrag)
            return;
        if (InMoveBack)
            return;
        if (m_CurDrag != null)
            return;
        if (m_CurDrag == null)
            m_CurDrag = this;
        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;
        OnButtonPress(true);
        startPos = m_MoveTrans.position;
        startLocalPos = m_MoveTrans.localPosition;
        m_GuideControl.StopDragGuide();

    }
     protected override void OnStartDarg()
    {
        base.OnStartDarg();
        // When ShowRV returns true the drag is ended at once, so a locked item never reaches
        // OnDragIconStart.
        if (m_ButtonStateControl != null && m_ButtonStateControl.ShowRV())
        {
            OnCCDragEnd(null);
            return;
        }
        if (SceneItemData.Instance.GetDropType(gameObject) == ButtonDropStarType.Free)
        {
            CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", m_Data.key);
        }
        OnDragIconStart();
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack)
            return;
        if (!InDrag)
            return;
        if (!m_EnableMove && m_ScrollView != null)
        {
            m_ScrollView.OnDrag(eventData);
            return;
        }
        // The first move after a press fixes the move type from the drag start to the current
        // point. The scroll view's type passes the gesture to the list; the default type reparents
        // the icon under the drag root and starts the item drag.
        if (CurMoveType == DragMoveType.None)
        {
            CurMoveType = GetMoveType(DragStartPos, eventData.position);
            if (CurMoveType == m_ScrollView.DragType)
            {
                OnButtonPress(false);
                if (m_ScrollView != null)
                {
                    m_ScrollView.OnDragStart(eventData);
                }
            }
            else if (CurMoveType == m_DefaultDragType)
            {
                m_MoveTrans.SetParent(m_ScrollView.DragRoot.transform);
                OnStartDarg();
            }

        }
        else if (CurMoveType == m_DefaultDragType)
        {
            // Later moves of an item drag only reposition the icon while m_EnableSetPos is set.
            if(m_EnableSetPos)
                OnDragIconMove(eventData);
        }
        else
        {
            m_MoveTrans.SetSiblingIndex(startSiblingIndex);
            if (m_ScrollView != null)
            {
                m_ScrollView.OnDrag(eventData);
            }
        }
    }


    protected  override void OnCCDragEnd(PointerEventData eventData)
    {
        if (InMoveBack)
            return;
        if (!InDrag)
            return;
        m_MoveTrans.SetSiblingIndex(startSiblingIndex);
        if (!m_EnableMove && m_ScrollView != null)
        {
            m_ScrollView.OnDragEnd(eventData);
        }
        else if (CurMoveType == m_DefaultDragType || CurMoveType == DragMoveType.None)
        {
            ButtonMoveBack();
            OnDragIconEnd(eventData);
        }
        else
        {
            if (m_ScrollView != null)
            {
                m_ScrollView.OnDragEnd(eventData);
            }
        }
        InitStatus();
        m_MainCtrl.SetTouchEnable(true);
        m_ScrollView.InDrag = false;
        OnButtonPress(false);
        m_GuideControl.PlayDragGuideWithDelay();
    }
    
    protected void ButtonMoveBack()
    {
        // InMoveBack makes the drag handlers return early during the move back. MoveBackFinish
        // runs after the start position is restored, so subclasses can overwrite it.
        InMoveBack = true;
        m_MoveTrans.SetParent(m_StartParent);
        m_MoveTrans.SetSiblingIndex(startSiblingIndex);
        m_MoveTrans.position = startPos;
        m_MainCtrl.SetTouchEnable(true);
        MoveBackFinish();
        InMoveBack = false;
    }

    protected virtual void OnDragIconStart()
    {
        CCSound.Play(m_SoundType);
        m_GuideControl.PlayFinger(m_Data.belongCategoryData.type, this.transform);
        // Applies the scale held in _localScale when dragging starts.
        m_MoveTrans.localScale = _localScale;
    }
    protected virtual void OnDragIconMove(PointerEventData eventData)
    {
        m_MoveTrans.position = CCTool.GetScreenToUIWorldPos(eventData.position);
    }
    protected virtual void OnDragIconEnd(PointerEventData eventData)
    {
        m_GuideControl.FingerGuide.HideFinger();
    }

    /// <summary>
    /// Defaults to a no-op so it can be called without a null check. Subclasses pass themselves at
    /// drag start and null at drag end.
    /// </summary>
    public Action<MakeupItemButton> onItemClick = (t) =>
    {
    };
}
