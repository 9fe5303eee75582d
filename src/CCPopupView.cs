/*
 * Modal popup that starts hidden and inactive and scales in when shown. It closes by scaling out,
 * closing its AppModalView and dispatching its popupkey on OnPopupClosedSingnal. A child button
 * with ID Popup_Close, the back button, or a dispatch of CCPopupViewCloseSignal can each trigger
 * the close. m_status makes the close happen once, and a popup closed while inactive finishes
 * closing when it is next enabled.
 */
using UnityEngine;
using System.Collections;

using TabTale;

public class CCPopupViewCloseSignal : strange.extensions.signal.impl.Signal { }
public class OnPopupClosedSingnal : strange.extensions.signal.impl.Signal<string> { }

[RequireComponent(typeof(AppModalView))]
public class CCPopupView : CCGameView
{
    protected enum PopupStatus
    {
        Non,
        Show,
        Close
    }
    
    /// <summary>
    /// Every popup with registered listeners hears this signal, so one dispatch closes all of them.
    /// </summary>
    [Inject]
    public CCPopupViewCloseSignal m_CloseSignal { get; set; }

    [Inject]
    public OnPopupClosedSingnal m_OnCloseSignal { get; set; }

    [Inject]
    public GameMainController m_MainCtrl { get; set; }

    public const string mTargetPrefabName = "PhoneMessage/TestPopup";

    protected AppModalView _view;

    protected PopupStatus m_status = PopupStatus.Non;
    public string popupkey = string.Empty;

    [SerializeField]
    protected bool AnimationEnable = true;

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CloseSignal.AddListener(ClosePopup);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CloseSignal.RemoveListener(ClosePopup);
    }

    protected override void Awake()
    {
        base.Awake();
        _view = GetComponent<AppModalView>();
        Init();
        // Hidden at zero scale and deactivated here; Start, which runs on first activation, then
        // plays the show animation.
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    protected virtual void Init()
    {
        CCButton[] buttons = transform.GetComponentsInChildren<CCButton>();
        for (int i = 0 ; i < buttons.Length; ++i)
        {
            // The assignment replaces any existing onClick on active child buttons;
            // GetComponentsInChildren's default does not find inactive children.
            buttons[i].onClick = OnButtonClick;
        }
    }

    protected virtual void OnButtonClick(CCButton button)
    {
        GameButtonID id = button.ButtonID;
        switch (id)
        {
            case GameButtonID.Popup_Close:
            {
                ClosePopup();
            }
            break;
        }
    }

    protected override void Start()
    {
        base.Start();
        PlayStart();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // ClosePopup skips the coroutine on an inactive object, so the close is completed here on
        // the next enable.
        if (m_status == PopupStatus.Close)
        {
            HardClose();
        }
    }

    public void ClosePopup()
    {
        // The status guard makes repeated close requests from buttons, the back key and the signal
        // run only once.
        if (m_status == PopupStatus.Close)
            return;
        m_status = PopupStatus.Close;

        PlayEnd();
        if (gameObject.activeSelf)
        {
            StartCoroutine(DelayClose());
        }
    }

    protected void HardClose()
    {
        m_status = PopupStatus.Close;
        PlayEnd();
        StartCoroutine(DelayClose());
    }

    protected IEnumerator DelayClose()
    {
        m_status = PopupStatus.Close;

        if (AnimationEnable)
        {
            float hideTime = Hide();
            // Waits on unscaled time, matching the tween's setIgnoreTimeScale, so closing finishes
            // even when timeScale is zero.
            yield return new CCWait(hideTime);
        }

        _view.Close();
        OnDelayClose();

        // Sent after the modal closes so listeners can tell, by popupkey, which popup it was.
        m_OnCloseSignal.Dispatch(popupkey);
    }

    public virtual void OnDelayClose()
    {
        
    }
    
    protected virtual void PlayStart()
    {
        StartCoroutine(StartShow());
    }

    protected virtual void PlayEnd()
    {
    }

    protected override bool OnBackButtonPress() 
    {
        // While touch is disabled, for example during a CCDragButton drag, the press is consumed
        // without closing.
        if (m_MainCtrl.GetTouchEnable() == false)
            return true;

        ClosePopup();
        return true;
    }

    protected IEnumerator StartShow()
    {
        if (AnimationEnable)
        {
            float showTime = Show();
            // Waits in scaled time for the 0.5 s scale-in before OnShow runs.
            yield return new WaitForSeconds(showTime);
        }
        else
        {
            transform.localScale = Vector3.one;
            gameObject.SetActive(true);
        }

        OnShow();
    }

    protected virtual float Show()
    {
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        LeanTween.scale(gameObject, 
                        Vector3.one, 
                        0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
        return .5f;
    }

    protected virtual float Hide()
    {
        LeanTween.scale(gameObject, 
                        Vector3.zero, 
                        0.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true);
        return .5f;
    }

    protected virtual void OnShow()
    {
    }
};
