/// <summary>
/// State of a scene's next button, carried by NextButtonStateSingal. No state is declared in this
/// build.
/// </summary>
public enum NextButtonState
{
}
