/// <summary>
/// Which star value GameData.GetSceneStar gives: Released for a free item or step, RV for one
/// unlocked by a rewarded video or a purchase.
/// </summary>
public enum SceneStarState
{
    Released = 0,

    RV
}
