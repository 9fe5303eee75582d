/*
 * Lock-state control for dress buttons whose update only defers to the base implementation.
 */
using UnityEngine;
using UnityEngine.UI;

public class DressButtonState:ButtonStateControl
{
    protected override void UpdateLockState()
    {
        base.UpdateLockState();
    }
}
