// Stand-in for the publisher framework's NetworkCheck: this machine has no internet, so it always reports no connection.
using UnityEngine;

/// <summary>Tells whether the device is online; here it never is.</summary>
public class NetworkCheck
{
    public bool HasInternetConnection()
    {
        return false;
    }

    /// <summary>On a device a native alert tells the player there is no connection; here it goes to the log.</summary>
    public void ShowNoConnectionPopup()
    {
        Debug.LogWarning("[NetworkCheck] no internet connection");
    }
}
