using strange.extensions.signal.impl;

/// <summary>
/// Carries a pinch recognised by FingerGestures; the dress scene zooms its camera with it.
/// </summary>
public class PinchGestureSignal : Signal<PinchGesture>
{
}
