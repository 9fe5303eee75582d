// Replacement for the publisher framework's IAPConfigModel (the framework's configuration database is not available here).
using System.Collections.Generic;

/// <summary>
/// The in-app purchases of the configuration, by config id. The rows come from whoever loads the
/// configuration (the host or a test) through AddRow.
/// </summary>
public class IAPConfigModel
{
    private readonly Dictionary<string, IAPConfigData> m_Rows = new Dictionary<string, IAPConfigData>();

    /// <summary>Adds (or replaces) one row, a JSON object like StoreConfigData.GetDBIAPData writes.</summary>
    public void AddRow(string json)
    {
        IAPConfigData row = ConfigRows.Parse<IAPConfigData>(json, "IAPConfigModel");
        if (row != null && !string.IsNullOrEmpty(row.id))
        {
            m_Rows[row.id] = row;
        }
    }

    /// <summary>The store's product id of the IAP config row; empty when there is no such row.</summary>
    public string GetIAPId(string id)
    {
        IAPConfigData row;
        if (id != null && m_Rows.TryGetValue(id, out row) && row.iapId != null)
        {
            return row.iapId;
        }
        return string.Empty;
    }

    /// <summary>The row whose store product id is iapId, or null.</summary>
    internal IAPConfigData GetByIAPId(string iapId)
    {
        foreach (IAPConfigData row in m_Rows.Values)
        {
            if (row.iapId == iapId)
            {
                return row;
            }
        }
        return null;
    }
}
