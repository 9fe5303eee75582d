// Stand-in for the publisher framework's IRewardedAds and its service (there is no ad network on this machine: no ad is ever ready).
using UnityEngine;

namespace TabTale.Publishing
{
    public interface IRewardedAds
    {
        bool IsAdReady();
    }

    /// <summary>Rewarded ads without an ad network: never ready, and a request is reported as not watched.</summary>
    public class RewardedAds : IRewardedAds
    {
        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        public bool IsAdReady()
        {
            return false;
        }

        internal void Show(GameElementData reward)
        {
            Debug.Log("[RewardedAds] no rewarded ad to show for '" + (reward != null ? reward.key : null) + "': not watched");
            rewardedAdResultSignal.Dispatch(false, reward);
        }
    }
}
