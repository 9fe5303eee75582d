// Stand-in for FingerGestures' ContinuousGesturePhase (the phase of a drag or pinch).
public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
    // The game names the end of a drag both ways (no switch uses both), so they are the same phase.
    Finished = Ended
}
