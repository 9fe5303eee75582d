// Stand-in for the publisher framework's restore-purchases flow (billing is not available here: nothing is ever restored).
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>Runs on RequestRestoreSignal: with no billing here the restore fails, and says so.</summary>
public class RestorePurchasesCommand : Command
{
    [Inject]
    public PurchasesRestoredSignal purchasesRestoredSignal { get; set; }

    public override void Execute()
    {
        Debug.Log("[Billing] restore requested: billing is not available here, nothing restored");
        purchasesRestoredSignal.Dispatch(false);
    }
}
