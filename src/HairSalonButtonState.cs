/*
 * Dress button state whose lock-state update only calls the base implementation.
 */
using UnityEngine;

public class HairSalonButtonState : DressButtonState
{
    protected override void UpdateLockState()
    {
        base.UpdateLockState();
    }
}
