// Stand-in for the publisher framework's rewarded-ad signals (ads are not available here).
using strange.extensions.signal.impl;

/// <summary>The game asks for a rewarded ad for the given reward.</summary>
public class RequestRewardedAdsSignal : Signal<GameElementData>
{
}

/// <summary>Sent when a rewarded ad has ended: whether it was watched (the reward earned), and the reward.</summary>
public class RewardedAdResultSignal : Signal<bool, GameElementData>
{
}

/// <summary>Sent when a rewarded ad becomes ready or stops being ready.</summary>
public class RewardedAdReadySignal : Signal<bool>
{
}

/// <summary>The rewarded-video buttons should refresh their state.</summary>
public class UpdateRvButtonSignal : Signal
{
}
