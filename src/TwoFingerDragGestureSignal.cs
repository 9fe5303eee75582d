using strange.extensions.signal.impl;

/// <summary>
/// Carries a drag made with two fingers; one-finger drags go through DragGestureSignal.
/// </summary>
public class TwoFingerDragGestureSignal : Signal<DragGesture>
{
}
