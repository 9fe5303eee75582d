// Replacement for the publisher framework's LeaderboardConfigModel (the framework's configuration database is not available here).

/// <summary>The game-service id of each leaderboard, by the name the game uses.</summary>
public class LeaderboardConfigModel : NamedIdConfigModel
{
    public string GetLeaderboardId(string name)
    {
        return GetId(name);
    }
}
