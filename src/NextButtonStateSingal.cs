using strange.extensions.signal.impl;

/// <summary>
/// GameSignal.SetNextButtonState dispatches the state the scene's next button should show.
/// </summary>
public class NextButtonStateSingal : Signal<NextButtonState>
{
}
