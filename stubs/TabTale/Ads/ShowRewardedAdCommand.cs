// Stand-in for the publisher framework's rewarded-ad request flow (ads are not available here).
using strange.extensions.command.impl;
using TabTale.Publishing;

/// <summary>Runs on RequestRewardedAdsSignal: asks the rewarded-ads service to show an ad for the reward.</summary>
public class ShowRewardedAdCommand : Command
{
    [Inject]
    public IRewardedAds rewardedAds { get; set; }

    [Inject]
    public GameElementData reward { get; set; }

    public override void Execute()
    {
        RewardedAds service = rewardedAds as RewardedAds;
        if (service != null)
        {
            service.Show(reward);
        }
    }
}
