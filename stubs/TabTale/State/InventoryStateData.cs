// Stand-in for the publisher framework's inventory state record (the framework is not available here).
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The saved inventory: the quantity of every item the player holds, by item id.
/// </summary>
public class InventoryStateData : IStateData
{
    public Dictionary<string, int> m_Quantities = new Dictionary<string, int>();

    public string GetStateName()
    {
        return "inventory";
    }

    public string ToLogString()
    {
        return "inventory: " + JsonMapper.ToJson(this);
    }

    public IStateData Clone()
    {
        return new InventoryStateData { m_Quantities = new Dictionary<string, int>(m_Quantities) };
    }
}
