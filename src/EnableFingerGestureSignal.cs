using strange.extensions.signal.impl;

/// <summary>
/// Dispatching false asks for finger gestures to be switched off, true to switch them on again.
/// </summary>
public class EnableFingerGestureSignal : Signal<bool>
{
}
