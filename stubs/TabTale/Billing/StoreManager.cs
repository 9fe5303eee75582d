// Stand-in for the publisher framework's StoreManager: there is no app store on this machine, so every purchase fails and nothing is granted.
using TabTale;
using UnityEngine;

/// <summary>
/// Buys items through billing. With no store here every purchase ends at once as failed: the
/// result is Error, IAPPurchaseDoneSignal reports Failed, and no purchase is recorded anywhere.
/// </summary>
public class StoreManager
{
    [Inject]
    public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }

    public BuyItemRequest BuyItem(string key)
    {
        Debug.Log("[StoreManager] buying '" + key + "': billing is not available here, the purchase fails");
        BuyItemRequest request = new BuyItemRequest(new BuyItemResult(OperationResultCode.Error));
        if (purchaseDoneSignal != null)
        {
            purchaseDoneSignal.Dispatch(new PurchaseIAPResult(IAPResult.Failed));
        }
        return request;
    }
}
