/*
 * Effect item button that reports its serialized category and index through onEffectClick after
 * the base click handling.
 */
using System;
using UnityEngine;

public class PartyEffectButton : CCButton
{
    [SerializeField]
    private PartyCategory category;
    [SerializeField]
    private int index;

    public Action<PartyCategory, int> onEffectClick = (a, b) => { };

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        onEffectClick(category, index);
    }

}
