/*
 * Drives the colour bar. Start collects the child DressColorButtons and routes their clicks here,
 * the init signal rebinds every swatch to a new item, and the show signal slides the bar between
 * local x 0 and 120. A clicked swatch is selected and applied, and the target character's outfit
 * is saved, but only while the bar is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using CombineCharacter;

public class DressColorControl : GameView
{
    #region 初始化信号

    [Inject]
    public DressColorInitSignal m_ColorInitSignal { get; set; }

    [Inject]
    public DressColorBarShowSignal m_ShowSingal { get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    #endregion

    #region 初始化 / 销毁 信号接收 信号列表

    protected override void AddListeners()
    {
        base.AddListeners();
        m_ColorInitSignal.AddListener(ColorButtonInit);
        m_ShowSingal.AddListener(SetEnable);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_ColorInitSignal.RemoveListener(ColorButtonInit);
        m_ShowSingal.RemoveListener(SetEnable);
 	}
    #endregion

    private const float ShowPos = 0;
    private const float HidePos = 120;

    private DressColorButton[] m_buttons;

    private bool Inited = false;
    /// <summary>
    /// Starts true, so the first signal that takes effect is a hide; the first Move then snaps to
    /// its end position without tweening.
    /// </summary>
    private bool InShow = true;

    [SerializeField]
    private GameObject m_Collider;

    protected override void Start()
    {
        base.Start();
        InitColor();
    }
    #region 色盘初始化

    private void InitColor()
    {
        m_buttons = GetComponentsInChildren<DressColorButton>();
        foreach(DressColorButton button in m_buttons)
        {
            button.onColorClick = OnColorClick;
        }
    }

    private void OnColorClick(DressColorButton button)
    {
        if (!InShow)
            return;

        button.SetSelected();
        button.AddDress();

        m_CharacterManager.SaveCharacterDress(m_CharacterManager.TargetCharacter);
    }
    #endregion

    #region 色盘显示方式
    private void SetEnable(bool enable)
    {
        if (enable)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    private Coroutine m_MoveCoroutine;
    private void Show()
    {
        if (InShow)
            return;
        InShow = true;
        // Stops the pending move so its delayed collider switch cannot overwrite the state set by
        // this newer move.
        if (m_MoveCoroutine != null)
            StopCoroutine(m_MoveCoroutine);
        m_MoveCoroutine = StartCoroutine(Move(ShowPos, false));
    }
    private void Hide()
    {
        if (!InShow)
            return;
        InShow = false;
        if (m_MoveCoroutine != null)
            StopCoroutine(m_MoveCoroutine);
        m_MoveCoroutine = StartCoroutine(Move(HidePos, true));
    }

    IEnumerator Move(float end, bool colliderEnable)
    {
        if (!Inited)
        {
            Inited = true;
            transform.SetLocal_X(end);
            yield break;
        }
        m_Collider.SetActive(true);
        // Duration scales with distance at 380 units per second; a full trip of 120 takes about
        // 0.32 seconds.
        float time = Mathf.Abs(transform.localPosition.x - end) / 380;
        CCAction.MoveLocalX(gameObject, end, time, LeanTweenType.linear);
        yield return new WaitForSeconds(time);
        // The collider is on during the move; afterwards it stays on only when the bar is hidden.
        m_Collider.SetActive(colliderEnable);
    }
    #endregion

    private void ColorButtonInit(CCDressItemData itemdata)
    {
        // m_buttons is filled in Start, so this signal must arrive after Start.
        foreach(DressColorButton button in m_buttons)
        {
            button.Init(itemdata);
        }
    }
}
