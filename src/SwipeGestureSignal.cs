using strange.extensions.signal.impl;

/// <summary>
/// Tells listeners that FingerGestures recognised a swipe; it carries no data.
/// </summary>
public class SwipeGestureSignal : Signal
{
}
