using strange.extensions.signal.impl;

/// <summary>
/// Tells listeners that the current scene moved on one step; it carries no data.
/// </summary>
public class SceneStepSingal : Signal
{
}
