// Stand-in for the publisher framework's pending purchase returned by StoreManager.BuyItem (billing is not available here).
using System;

/// <summary>
/// A purchase handed back by StoreManager.BuyItem; Done gives its result to the callback. Here
/// every purchase has ended by the time it is handed back, so the callback runs at once.
/// </summary>
public class BuyItemRequest
{
    private readonly BuyItemResult m_Result;

    internal BuyItemRequest(BuyItemResult result)
    {
        m_Result = result;
    }

    public void Done(Action<BuyItemResult> onFinished)
    {
        if (onFinished != null)
        {
            onFinished(m_Result);
        }
    }
}
