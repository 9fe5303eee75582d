using strange.extensions.signal.impl;

/// <summary>
/// Tells listeners that a finger was lifted; the counterpart of DownEventSignal. It carries no data.
/// </summary>
public class UpEventSignal : Signal
{
}
