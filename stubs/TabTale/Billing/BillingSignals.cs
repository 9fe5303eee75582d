// Stand-in for the publisher framework's restore-purchases signals (billing is not available here).
using strange.extensions.signal.impl;

/// <summary>The game asks for the player's earlier purchases to be restored.</summary>
public class RequestRestoreSignal : Signal
{
}

/// <summary>Sent when a restore has ended: true when it succeeded.</summary>
public class PurchasesRestoredSignal : Signal<bool>
{
}
