// Replacement for the publisher framework's AchievementsConfigModel (the framework's configuration database is not available here).

/// <summary>The game-service id of each achievement, by the name the game uses.</summary>
public class AchievementsConfigModel : NamedIdConfigModel
{
    public string GetAchievementId(string name)
    {
        return GetId(name);
    }
}
