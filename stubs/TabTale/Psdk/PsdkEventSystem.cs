// Stand-in for the PSDK's event system (its native SDK is not available here: no remote configuration is ever loaded).
using System;
using strange.extensions.signal.impl;

/// <summary>
/// The PSDK's events. onConfigurationLoaded would be raised when the remote configuration arrives;
/// there is no remote configuration here, so it is never raised.
/// </summary>
public class PsdkEventSystem
{
    private static PsdkEventSystem s_Instance;

    public static PsdkEventSystem Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new PsdkEventSystem();
            }
            return s_Instance;
        }
    }

#pragma warning disable 67
    public event Action onConfigurationLoaded;
#pragma warning restore 67
}

/// <summary>Sent when the PSDK starts (or resumes) a session.</summary>
public class PsdkSessionStartSignal : Signal
{
}
