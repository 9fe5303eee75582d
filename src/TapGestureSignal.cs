using strange.extensions.signal.impl;

/// <summary>
/// Carries a tap recognised by FingerGestures to the scenes that listen (a cross-context singleton).
/// </summary>
public class TapGestureSignal : Signal<TapGesture>
{
}
