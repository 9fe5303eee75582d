/*
 * Makes a UI element draggable. Pressing claims a single static drag slot, dragging moves the
 * element under the pointer and turns game touch input off, and releasing tweens it back to where
 * the press began before touch is turned back on. InDrag and InMoveBack block new presses and
 * drags until the return finishes. Pressing, clicking and starting a drag also require the scene
 * status to be Play. OnDisable undoes a half-finished drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using TabTale;

public class CCDragButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Shared by all instances, so only one drag button can hold the pointer at a time; Clear
    /// releases it from outside.
    /// </summary>
    public static CCDragButton m_CurDrag { get; set; }
    public static void Clear() { m_CurDrag = null; }

    [Inject]
    public GameMainController m_MainCtrl { get; set; }

    public System.Action<CCDragButton> onClick = (CCDragButton t) => { };
    public System.Action<CCDragButton, bool> onPress = (CCDragButton CCDragButton, bool press) => { };
    public GameAudioType m_SoundType = GameAudioType.Button_Normal;

    public GameButtonID m_ButtonID;
    public bool BackAnimation = true;
    public bool m_UsePressAnim = true;

    protected Vector3 _localScale;
    protected Vector3 startPos;
    protected Vector3 startLocalPos;
    protected bool InDrag = false;
    protected bool InMoveBack = false;

	protected override void Awake()
	{
		base.Awake();
        _localScale = transform.localScale;
	}

	protected override void Start()
	{
		base.Start();
        startPos = transform.position;
	}

    #region PointerEvent
    public void OnPointerClick (PointerEventData eventData)
    {
        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;
        OnButtonClick();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (InDrag) return;
        if (InMoveBack) return;

        // Refuses the press while another button owns the pointer and claims it otherwise; the
        // claim is made before the Play check below.
        if (m_CurDrag != null)
            return;
        if (m_CurDrag == null)
            m_CurDrag = this;

        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;

        OnButtonPress(true);
        // Recorded on each press so MoveBack returns to where this drag started, not to the
        // position saved in Start.
        startPos = transform.position;
        startLocalPos = transform.localPosition;
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        // Reset before the ownership check so the enlarged scale is cleared even when this button
        // does not own the pointer.
        transform.localScale = _localScale * 1.0f;

        if (m_CurDrag != this) return;
        m_CurDrag = null;

        OnButtonPress(false);
    }

    protected virtual void OnButtonPress(bool press)
    {
        if (InDrag) return;
        if (InMoveBack) return;

        float scale = press ? 1.1f : 1.0f;
        if (m_UsePressAnim)
            transform.localScale = _localScale * scale;
        onPress(this, press);
    }

    protected virtual void OnButtonClick()
    {

        // Ignores the click while a different button owns the pointer or while this one is being
        // dragged.
        if (m_CurDrag != null && m_CurDrag != this) return;
        if (InDrag) return;

        CCSound.Play(m_SoundType);
        onClick(this);
    }
	#endregion

	#region DragEvent
	public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (m_CurDrag != this) return;

        if (GameMainController.SceneStaus != SceneStatus.Play)
            return;

        OnCCDragStart(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (m_CurDrag != this) return;

        OnCCDragMove(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // Has no ownership check; StopDrag's InDrag guard makes this do nothing for buttons that
        // never started a drag.
        OnCCDragEnd(eventData);
    }

    protected virtual void OnCCDragStart(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (InDrag) return;

        InDrag = true;

        // Game touch input stays off until IMoveBack or OnDisable turns it back on.
        m_MainCtrl.SetTouchEnable(false);
        OnButtonPress(false);
    }
    
    protected virtual void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack) return;
        if (!InDrag) return;

        // The pointer's screen position is converted by CCTool and applied as the world position
        // on each drag event.
        transform.position = CCTool.GetScreenToUIWorldPos(eventData.position);
    }
    
    protected virtual void OnCCDragEnd(PointerEventData eventData)
    {
        StopDrag();
    }

    public virtual void StopDrag()
    {
        if (InMoveBack) return;
        if (!InDrag) return;

        InDrag = false;
        MoveBack();
    }
    #endregion

    #region MoveBack
    protected void MoveBack()
    {
        StartCoroutine(IMoveBack());
    }

    protected IEnumerator IMoveBack()
    {
        if (BackAnimation)
        {
            InMoveBack = true;
            // Duration scales with distance at 30 world units per second, e.g. a point 6 units
            // away takes 0.2 seconds.
            float time = Vector3.Distance (transform.position, startPos) / 30.0f;

            CCAction.MoveLocal(transform.gameObject, startLocalPos, time, LeanTweenType.linear);
            // InMoveBack stays true for the whole tween, so presses and drags are refused until it
            // ends.
            yield return new WaitForSeconds (time);
        }
        else
        {
            // Without animation the element snaps back at once, and the rest runs in the same
            // frame.
            transform.localPosition = startLocalPos;
        }
        
        m_MainCtrl.SetTouchEnable(true);
        MoveBackFinish();
    }

    public virtual void MoveBackFinish()
    {
        InMoveBack = false;
        InDrag = false;
        // Runs after both flags are cleared so the press guard passes, restoring the unpressed
        // scale when m_UsePressAnim is set and raising onPress(false).
        OnButtonPress(false);
    }
    #endregion

	protected override void OnDisable()
	{
		base.OnDisable();
        if (m_CurDrag == this)
            m_CurDrag = null;
        // Deactivation stops the IMoveBack coroutine, so an interrupted drag is snapped back here
        // and touch input is turned back on.
        if (InDrag || InMoveBack)
        {
            InDrag = false;
            InMoveBack = false;
            transform.localPosition = startLocalPos;
            m_MainCtrl.SetTouchEnable(true);
        }
	}
};
