// Stand-in for the FingerGestures plugin's manager component and its recognisers: the game switches it on and off, and the host or a test plays a finger through it.
using UnityEngine;

/// <summary>
/// Where FingerGestures would recognise a finger on the screen, the host or a test plays one: each
/// call is one gesture event, sent as the recognisers send it, as a message (OnFingerDown, OnTap,
/// OnDrag, OnPinch) to the scripts on this component's object, and only while it is enabled. A
/// finger with a position also puts Input.mousePosition there.
/// </summary>
public class FingerGestures : MonoBehaviour
{
    public static void PlayDown(Vector2 position)
    {
        Play(position, "OnFingerDown", new FingerDownEvent());
    }

    public static void PlayTap(Vector2 position)
    {
        Play(position, "OnTap", new TapGesture());
    }

    /// <summary>One drag event: its phase, the finger's position and its move since the previous event.</summary>
    public static void PlayDrag(ContinuousGesturePhase phase, Vector2 position, Vector2 move)
    {
        Play(position, "OnDrag", new DragGesture { Phase = phase, Position = position, DeltaMove = move });
    }

    /// <summary>One pinch event: its phase and the change of the fingers' distance.</summary>
    public static void PlayPinch(ContinuousGesturePhase phase, float delta)
    {
        Play(null, "OnPinch", new PinchGesture { Phase = phase, Delta = delta });
    }

    private static void Play(Vector2? position, string message, object gesture)
    {
        FingerGestures gestures = FindObjectOfType<FingerGestures>();
        if (gestures == null || !gestures.enabled)
        {
            return;
        }
        if (position.HasValue)
        {
            Input.mousePosition = position.Value;
        }
        gestures.gameObject.SendMessage(message, gesture);
    }
}
