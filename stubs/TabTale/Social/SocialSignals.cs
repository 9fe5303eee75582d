// Stand-in for the publisher framework's leaderboard and achievement requests (there is no game service on this machine).
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    /// <summary>The game asks for the game service's leaderboard screen.</summary>
    public class RequestShowLeaderboardSignal : Signal
    {
    }

    /// <summary>The game asks for the game service's achievements screen.</summary>
    public class RequestShowAchievementsSignal : Signal
    {
    }

    /// <summary>Runs on RequestShowLeaderboardSignal: there is no leaderboard screen here, so the request is logged and dropped.</summary>
    public class ShowLeaderboardCommand : Command
    {
        public override void Execute()
        {
            Debug.Log("[SocialService] leaderboard screen requested: no game service here, dropped");
        }
    }

    /// <summary>Runs on RequestShowAchievementsSignal: there is no achievements screen here, so the request is logged and dropped.</summary>
    public class ShowAchievementsCommand : Command
    {
        public override void Execute()
        {
            Debug.Log("[SocialService] achievements screen requested: no game service here, dropped");
        }
    }
}
