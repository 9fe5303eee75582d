// Replacement for the publisher framework's BackButtonService (the framework is not available here).
using System.Collections.Generic;
using TabTale;
using UnityEngine;

/// <summary>
/// Keeps the back-button listeners as a stack: the last one added is asked first. A press goes
/// down the stack until a listener handles it; when none does, the default back action runs.
/// </summary>
public class BackButtonService : IBackButtonService
{
    private readonly List<IBackButtonListener> m_Listeners = new List<IBackButtonListener>();

    /// <summary>Puts the listener on top (a listener already there moves to the top).</summary>
    public void AddListener(IBackButtonListener listener)
    {
        if (listener == null)
        {
            return;
        }
        m_Listeners.Remove(listener);
        m_Listeners.Add(listener);
    }

    public void RemoveListener(IBackButtonListener listener)
    {
        m_Listeners.Remove(listener);
    }

    /// <summary>
    /// One press of the back button (on a device the engine reports it; here the host or a test
    /// calls this). Returns true when a listener handled it.
    /// </summary>
    public bool HandleBackButton()
    {
        List<IBackButtonListener> listeners = new List<IBackButtonListener>(m_Listeners);
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            IBackButtonListener listener = listeners[i];
            // A listener removed by an earlier one while this press is handled is not asked.
            if (!m_Listeners.Contains(listener))
            {
                continue;
            }
            // A destroyed view that did not unsubscribe is dropped.
            Object unityObject = listener as Object;
            if (!ReferenceEquals(unityObject, null) && unityObject == null)
            {
                m_Listeners.Remove(listener);
                continue;
            }
            if (listener.HandleBackButtonPress())
            {
                return true;
            }
        }
        DefaultBackButtonAction();
        return false;
    }

    /// <summary>
    /// What a back press does when nothing else takes it: on a device the app goes to the
    /// background. There is no device here, so it is written to the log.
    /// </summary>
    public void DefaultBackButtonAction()
    {
        Debug.Log("[BackButtonService] default back action: the app would go to the background");
    }
}
