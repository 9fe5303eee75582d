using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Carries a one-finger drag recognised by FingerGestures; scenes rotate their character and
    /// the progress bar collects stars with it.
    /// </summary>
    public class DragGestureSignal : Signal<DragGesture>
    {
    }
}
