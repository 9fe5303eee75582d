// Replacement for the publisher framework's UGuiGeneralDialog (a generic dialog; the framework is not available here).
using UnityEngine;

/// <summary>A generic dialog; its close button closes the popup it is on (or removes the dialog when it is not a popup).</summary>
public class UGuiGeneralDialog : MonoBehaviour
{
    public void OnCloseClick()
    {
        AppModalView modal = GetComponent<AppModalView>();
        if (modal != null)
        {
            modal.Close();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
