// Replacement for the publisher framework's ItemConfigModel (the framework's configuration database is not available here).
using System.Collections.Generic;

/// <summary>
/// The items of the configuration, by id. The rows come from whoever loads the configuration (the
/// host or a test) through AddRow.
/// </summary>
public class ItemConfigModel
{
    private readonly Dictionary<string, ItemConfigData> m_Rows = new Dictionary<string, ItemConfigData>();

    /// <summary>Adds (or replaces) one row, a JSON object like StoreConfigData.GetDBItemData writes.</summary>
    public void AddRow(string json)
    {
        ItemConfigData row = ConfigRows.Parse<ItemConfigData>(json, "ItemConfigModel");
        if (row != null && !string.IsNullOrEmpty(row.id))
        {
            m_Rows[row.id] = row;
        }
    }

    /// <summary>The item's row, or null when the configuration has no such item.</summary>
    public ItemConfigData GetItem(string key)
    {
        ItemConfigData row;
        if (key != null && m_Rows.TryGetValue(key, out row))
        {
            return row;
        }
        return null;
    }

    /// <summary>The id of the IAP config row that sells the item; empty when there is none.</summary>
    public string GetIAPConfigID(string id)
    {
        ItemConfigData row = GetItem(id);
        return row != null && row.iapConfigId != null ? row.iapConfigId : string.Empty;
    }
}
