// Stand-in for the publisher framework's session-start flow (the ad shown when a session starts; ads are not available here).
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>Shows the session-start ad when one is ready; here none ever is.</summary>
public class ShowSessionStartCommand : Command
{
    [Inject]
    public ILocationManager locationManager { get; set; }

    public override void Execute()
    {
        if (locationManager.IsReady(ApplicationLocation.Interstitial))
        {
            locationManager.Show(ApplicationLocation.Interstitial);
        }
        else
        {
            Debug.Log("[ShowSessionStartCommand] no session-start ad ready: nothing shown");
        }
    }
}
