// Replacement for the publisher framework's id tables of game-service entries (the framework's configuration database is not available here).
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Game-service ids by the names the game uses. Rows ({"name": ..., "id": ...}) come from whoever
/// loads the configuration (the host or a test) through AddRow.
/// </summary>
public abstract class NamedIdConfigModel
{
    private readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

    public void AddRow(string json)
    {
        JsonData row = ConfigRows.ParseObject(json, GetType().Name);
        if (row == null)
        {
            return;
        }
        string name = ConfigRows.GetString(row, "name");
        if (!string.IsNullOrEmpty(name))
        {
            m_Ids[name] = ConfigRows.GetString(row, "id");
        }
    }

    /// <summary>The entry's id; empty when the configuration has no such entry.</summary>
    protected string GetId(string name)
    {
        string id;
        if (name != null && m_Ids.TryGetValue(name, out id) && id != null)
        {
            return id;
        }
        return string.Empty;
    }
}
