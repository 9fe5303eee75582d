// Stand-in for the publisher framework's ad locations (ApplicationLocation, LocationResult, LocationClosedSignal; ads are not available here).
using strange.extensions.signal.impl;

/// <summary>The places in the app where an interstitial ad may show.</summary>
public enum ApplicationLocation
{
    Interstitial,
    SceneTransitions
}

/// <summary>The location whose ad has closed.</summary>
public class LocationResult
{
    public LocationResult(ApplicationLocation location)
    {
        this.location = location;
    }

    public ApplicationLocation location { get; private set; }
}

/// <summary>Sent when the ad at a location has closed (or was not shown).</summary>
public class LocationClosedSignal : Signal<LocationResult>
{
}
