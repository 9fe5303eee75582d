// Stand-in for Unity's SocialPlatforms.UserScope (engine not available here).
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Which users a leaderboard query covers. The game imports
    /// UnityEngine.SocialPlatforms without using a type from it; this is the namespace's one member here.
    /// </summary>
    public enum UserScope
    {
    }
}
