// Stand-in for the publisher framework's PurchaseIAPResult and IAPPurchaseDoneSignal (billing is not available here).
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>The outcome of one purchase, sent with IAPPurchaseDoneSignal.</summary>
    public class PurchaseIAPResult
    {
        public PurchaseIAPResult(IAPResult result)
        {
            this.result = result;
        }

        public IAPResult result { get; private set; }
    }

    /// <summary>Sent when a purchase has ended, successfully or not.</summary>
    public class IAPPurchaseDoneSignal : Signal<PurchaseIAPResult>
    {
    }
}
