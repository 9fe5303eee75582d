// Stand-in for the publisher framework's BuyItemResult (billing is not available here).

/// <summary>The outcome of StoreManager.BuyItem.</summary>
public class BuyItemResult
{
    public BuyItemResult(OperationResultCode resultCode)
    {
        this.resultCode = resultCode;
    }

    public OperationResultCode resultCode { get; private set; }
}
