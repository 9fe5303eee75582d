using UnityEngine;

/// <summary>
/// Keyboard shortcuts for trying scenes out in the editor. On a device (any player build) no key
/// ever counts as pressed, so the shortcuts cannot change a player's game.
/// </summary>
public static class CCInput
{
    public static bool GetKeyDown(KeyCode key)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return false;
        }
        return Input.GetKeyDown(key);
    }
}
