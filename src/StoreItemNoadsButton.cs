/*
 * No-ads variant of the store button that also drives a name label. Once owned, it shows the
 * ads-removed text, hides the price and moves the name to local Y 0. Otherwise it shows the price
 * with spaces stripped and the no-ads title raised to Y 12.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.signal.impl;

using UnityEngine.UI;
using CCGame;

using TabTale;

public class StoreItemNoadsButton : StoreItemButton
{
    [SerializeField]
    private Text m_ItemName;

    protected override void UpdatePrice()
    {
        if (IsPurchased())
        {
            m_ItemName.text = GameLocalization.Get("txt_store_ads_removed");
            price.gameObject.SetActive(false);
            m_ItemName.transform.SetLocal_Y(0);
        }
        else
        {
            price.gameObject.SetActive(true);
            
            string priceString = m_StoreData.GetPriceString(m_ItemID);
            priceString = priceString.Replace(" ", string.Empty);
            // Unlike the base class, an empty price string is still written here, so the price
            // label can go blank.
            price.text = priceString;
            m_ItemName.text = GameLocalization.Get("txt_store_no_ads");
            m_ItemName.transform.SetLocal_Y(12);
        }
    }
}
