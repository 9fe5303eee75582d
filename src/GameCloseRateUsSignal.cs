using strange.extensions.signal.impl;

/// <summary>
/// Tells listeners that the rate-us step is over without a popup (the party scene then returns to
/// the map).
/// </summary>
public class GameCloseRateUsSignal : Signal
{
}
