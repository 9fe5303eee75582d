// Stand-in for FingerGestures' PinchGesture: the data of one pinch event.
public class PinchGesture
{
    public ContinuousGesturePhase Phase { get; set; }

    /// <summary>Change of the distance between the two fingers since the previous pinch event.</summary>
    public float Delta { get; set; }
}
