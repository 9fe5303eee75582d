using System;
using strange.extensions.command.impl;
using TabTale;

/// <summary>
/// Runs on GameShowRateUsSignal, which the party scene dispatches once the prize is given. Reaching
/// the party's end is a large goal for the rate-us service; when the service then says the prompt
/// may show, the rate-us popup opens (closing it takes the party back to the map). Otherwise the
/// rate-us step ends at once with GameCloseRateUsSignal.
/// </summary>
public class GameShowRateUsCommand : Command
{
    [Inject]
    public IRateUsService rateUsService { get; set; }

    [Inject]
    public IModalityManager modalityManager { get; set; }

    [Inject]
    public RateUsStateModel rateUsStateModel { get; set; }

    [Inject]
    public GameCloseRateUsSignal closeRateUsSignal { get; set; }

    public override void Execute()
    {
        rateUsService.LargeSatisfactionPointReached();
        // ShouldShowRateUs also spends the points when it answers yes, so the next prompt needs a
        // new threshold's worth.
        if (rateUsService.ShouldShowRateUs())
        {
            modalityManager.Add(new AppModalHandle(PlayerKey.RateUsPopup, IModalMaskType.NonMasked), true, false);
            // The service's cool-down runs from here.
            rateUsStateModel.LastDisplayed = DateTime.Now;
        }
        else
        {
            closeRateUsSignal.Dispatch();
        }
    }
}
