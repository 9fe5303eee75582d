// Stand-in for the publisher framework's item configuration row (the framework is not available here).

/// <summary>One item of the configuration: its id, the IAP config row that sells it, its name and category.</summary>
public class ItemConfigData
{
    public string id;
    public string iapConfigId;
    public string name;
    public string category;
}
