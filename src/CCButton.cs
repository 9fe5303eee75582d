/*
 * Turns Unity pointer events into a scaling press effect, a sound and onClick/onPress callbacks,
 * with a serialized ID that listeners read to tell buttons apart. Pointer down and up drive
 * OnButtonPress plus the overridable down/up hooks. A click plays m_SoundType and then invokes
 * onClick. m_Enable gates the click and the press effect, but not the down/up hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public class CCButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Both delegates default to empty lambdas so they can be invoked without a null check;
    /// assigning a new handler replaces the earlier one.
    /// </summary>
    public System.Action<CCButton> onClick = (CCButton t) => {};
    public System.Action<CCButton, bool> onPress = (CCButton button, bool press) => { };
    [SerializeField]
    protected GameAudioType m_SoundType = GameAudioType.Button_Normal;
    public bool PressAnimation = true;
    [SerializeField] protected bool m_Enable = true;
    
    [SerializeField]
    private GameButtonID m_ButtonID;
    public GameButtonID ButtonID {
        get { return m_ButtonID; }
        set { m_ButtonID = value;}
    }

    protected Vector3 _localScale;

    #region  Init
    protected override void Awake()
    {
        base.Awake();
        // Cached so the press scaling is relative to the authored scale, e.g. (2,2,1) becomes
        // (2.2,2.2,1.1) while held.
        _localScale = transform.localScale;
    }
    #endregion

    #region Pointer
    public void OnPointerClick (PointerEventData eventData)
    {
        if (!m_Enable) return;
        OnButtonClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonPress(true);
        OnButtonPressDown(eventData);
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        OnButtonPress(false);
        OnButtonPressUp(eventData);
    }
    #endregion

    #region CallBacks
    protected virtual void OnButtonPress(bool press)
    {
        if (!m_Enable) return;
        if (!PressAnimation) return;

        float scale = press ? 1.1f : 1.0f;
        transform.localScale = _localScale * scale;

        onPress(this, press);
    }

    protected virtual void OnButtonClick()
    {
        CCSound.Play(m_SoundType);
        onClick(this);
    }

    public void SetEnable(bool enable) { m_Enable = enable; }
    #endregion

    public virtual void OnButtonPressDown(PointerEventData eventData) { }
    public virtual void OnButtonPressUp(PointerEventData eventData) { }
};
