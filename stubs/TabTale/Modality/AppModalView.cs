// Replacement for the publisher framework's AppModalView (the component of an open popup; the framework is not available here).
using UnityEngine;

/// <summary>
/// Marks a popup opened by the modality manager; Close removes it from the manager and destroys it.
/// </summary>
public class AppModalView : MonoBehaviour
{
    internal ModalityManager m_Manager;
    internal AppModalHandle m_Handle;

    public void Close()
    {
        ModalityManager manager = m_Manager;
        m_Manager = null;
        if (manager != null)
        {
            manager.OnClosed(this);
        }
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // A popup destroyed without Close (its own code, a scene reset) leaves the manager too.
        ModalityManager manager = m_Manager;
        m_Manager = null;
        if (manager != null)
        {
            manager.OnClosed(this);
        }
    }
}
