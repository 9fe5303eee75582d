// Stand-in for the publisher framework's IRateUsService and RateUsDialogResult (the framework is not available here).

/// <summary>Decides when the rate-us prompt may show (the game's RateUsService implements it).</summary>
public interface IRateUsService
{
    bool LargeSatisfactionPointReached();

    bool ShouldShowRateUs();
}

/// <summary>What the player chose in the rate-us dialog.</summary>
public enum RateUsDialogResult
{
    OpenStore
}
