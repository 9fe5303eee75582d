// Stand-in for the publisher framework's IAP configuration row (the framework is not available here).

/// <summary>One in-app purchase of the configuration: its config id, the store's product id, and how it sells.</summary>
public class IAPConfigData
{
    public string id;
    public string iapId;
    public string name;
    public string description;
    public string store;
    public bool consumable;
    public bool noAdsIap;
}
