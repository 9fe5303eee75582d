using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Hears the gestures that FingerGestures recognises on its object and hands each to the game as
/// its signal, with the gesture's data.
/// </summary>
public class GameGestureListener : GameView
{
    [Inject]
    public TapGestureSignal tapGestureSignal { get; set; }
    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }
    [Inject]
    public PinchGestureSignal pinchGestureSignal { get; set; }
    [Inject]
    public DownEventSignal downGestureSignal { get; set; }

    void OnFingerDown(FingerDownEvent pDownEvent)
    {
        downGestureSignal.Dispatch(pDownEvent);
    }

    void OnTap(TapGesture pTapGesture)
    {
        tapGestureSignal.Dispatch(pTapGesture);
    }

    void OnDrag(DragGesture pDragGesture)
    {
        dragGestureSignal.Dispatch(pDragGesture);
    }

    void OnPinch(PinchGesture pPinchGesture)
    {
        pinchGestureSignal.Dispatch(pPinchGesture);
    }
}
