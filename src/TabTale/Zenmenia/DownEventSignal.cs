using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Carries a finger-down event; the progress bar sends the stars under the finger to the bar
    /// with it.
    /// </summary>
    public class DownEventSignal : Signal<FingerDownEvent>
    {
    }
}
