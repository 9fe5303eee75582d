using strange.extensions.signal.impl;

/// <summary>
/// Dispatched when the player reaches a big goal (the party's prize); GameShowRateUsCommand runs on
/// it and either opens the rate-us popup or dispatches GameCloseRateUsSignal.
/// </summary>
public class GameShowRateUsSignal : Signal
{
}
