// Stand-in for the publisher framework's IBillingService (billing is not available here).

/// <summary>The app store's billing: what the player bought, and the store's prices.</summary>
public interface IBillingService
{
    bool IsInitialised { get; }

    bool IsPurchased(string iapId);

    bool IsConsumable(string iapId);

    string GetLocalizedPriceString(string iapId);
}
