using strange.extensions.signal.impl;

/// <summary>
/// Asks the scene to show its prompt bubble; it carries no data.
/// </summary>
public class ShowPromptBubbleSignal : Signal
{
}
