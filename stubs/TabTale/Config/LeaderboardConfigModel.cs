// Replacement for the publisher framework's LeaderboardConfigModel (the framework's configuration database is not available here).
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The game-service id of each leaderboard, by the name the game uses. Rows ({"name": ..., "id":
/// ...}) come from whoever loads the configuration (the host or a test) through AddRow.
/// </summary>
public class LeaderboardConfigModel
{
    private readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

    public void AddRow(string json)
    {
        JsonData row = ConfigRows.ParseObject(json, "LeaderboardConfigModel");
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

    /// <summary>The leaderboard's id; empty when the configuration has no such leaderboard.</summary>
    public string GetLeaderboardId(string name)
    {
        string id;
        if (name != null && m_Ids.TryGetValue(name, out id) && id != null)
        {
            return id;
        }
        return string.Empty;
    }
}
