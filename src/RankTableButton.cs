/*
 * A tab button that enlarges its icon while pressed and swaps its background sprite between
 * selected and normal states, reporting clicks through onTableClick.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System;

public class RankTableButton : CCButton
{
    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private Sprite m_SelectedBg;

    [SerializeField]
    private Sprite m_NormalBg;

    private Image m_Bg;

    public int index = 0;

    /// <summary>
    /// Starts as a no-op, so OnButtonClick can call it without a null check.
    /// </summary>
    public Action<RankTableButton> onTableClick = (t) => { };

    protected override void Awake()
    {
        base.Awake();
        m_Bg = GetComponent<Image>();
    }

    protected override void OnButtonPress(bool press)
    {
        float scale = press ? 1.1f : 1f;
        // The press scale is relative to _localScale, while SetSelected uses a fixed 1.1.
        m_Icon.transform.localScale = _localScale * scale;
        onPress(this, press);
    }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onTableClick(this);
    }

    public void SetSelected()
    {
        m_Icon.transform.localScale = Vector3.one * 1.1f;
        m_Bg.sprite = m_SelectedBg;
    }

    public void SetUnSelected()
    {
        m_Icon.transform.localScale = Vector3.one;
        m_Bg.sprite = m_NormalBg;
    }
}
