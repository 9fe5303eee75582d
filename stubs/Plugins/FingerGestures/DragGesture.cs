// Stand-in for FingerGestures' DragGesture: the data of one drag event.
using UnityEngine;

public class DragGesture
{
    public ContinuousGesturePhase Phase { get; set; }

    /// <summary>Screen position of the finger.</summary>
    public Vector2 Position { get; set; }

    /// <summary>Screen movement since the previous drag event.</summary>
    public Vector2 DeltaMove { get; set; }
}
