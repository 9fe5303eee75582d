// Stand-in for the publisher framework's GameElementData and GameElementType (the reward a rewarded ad is asked for; ads are not available here).

/// <summary>What kind of reward a game element is.</summary>
public enum GameElementType
{
    State
}

/// <summary>
/// The reward a rewarded ad is requested for. The game reads back only its key (the reward's type
/// and quantity would go to the ad network, which is not here).
/// </summary>
public class GameElementData
{
    public GameElementData(GameElementType type, string key, int quantity)
    {
        this.key = key;
    }

    public string key { get; private set; }
}
