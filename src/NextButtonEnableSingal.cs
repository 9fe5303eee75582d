using strange.extensions.signal.impl;

/// <summary>
/// GameSignal.SetNextButtonEnable dispatches it: true enables the scene's next button, false
/// disables it.
/// </summary>
public class NextButtonEnableSingal : Signal<bool>
{
}
