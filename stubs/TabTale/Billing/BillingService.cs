// Stand-in for the publisher framework's billing service: there is no app store on this machine, so billing never starts and nothing is ever bought.
using UnityEngine;

/// <summary>
/// Billing without a store: never initialised, nothing purchased, no prices. Whether an IAP is
/// consumable comes from the IAP configuration.
/// </summary>
public class BillingService : IBillingService
{
    [Inject]
    public IAPConfigModel iapConfigModel { get; set; }

    public bool IsInitialised
    {
        get { return false; }
    }

    public bool IsPurchased(string iapId)
    {
        return false;
    }

    public bool IsConsumable(string iapId)
    {
        IAPConfigData row = iapConfigModel != null ? iapConfigModel.GetByIAPId(iapId) : null;
        return row != null && row.consumable;
    }

    /// <summary>The store's price text; empty, as there is no store to ask.</summary>
    public string GetLocalizedPriceString(string iapId)
    {
        return string.Empty;
    }
}
