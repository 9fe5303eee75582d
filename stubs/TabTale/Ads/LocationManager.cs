// Stand-in for the publisher framework's ILocationManager and its interstitial service (there is no ad network on this machine: no location is ever ready).
using UnityEngine;

public interface ILocationManager
{
    bool IsReady(ApplicationLocation location);

    void Show(ApplicationLocation location);
}

/// <summary>Interstitials without an ad network: no location is ready, and Show closes at once without showing.</summary>
public class LocationManager : ILocationManager
{
    [Inject]
    public LocationClosedSignal locationClosedSignal { get; set; }

    public bool IsReady(ApplicationLocation location)
    {
        return false;
    }

    public void Show(ApplicationLocation location)
    {
        Debug.Log("[LocationManager] no ad to show at " + location + ": not shown");
        locationClosedSignal.Dispatch(new LocationResult(location));
    }
}
