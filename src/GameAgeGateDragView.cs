/*
 * Relays pointer clicks and drags on one UI object as signals, so listeners can react to them
 * without their own event handlers. The first click after a drag has begun is swallowed, and other
 * clicks pass only while enableClick is true. Drag events are forwarded unconditionally.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameAgeGateDragView : TabTale.GameView, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int targetAge;
    /// <summary>
    /// Set when a drag begins and cleared only by the next click, which it swallows.
    /// </summary>
    private bool haveDraged = false;
    public bool enableClick = true;
    public Signal<GameObject> onClickSignal = new Signal<GameObject>();
    public Signal<PointerEventData> onBeginDragSignal = new Signal<PointerEventData>();
    public Signal<PointerEventData> onDragSignal = new Signal<PointerEventData>();
    public Signal<PointerEventData> onEndDragSignal = new Signal<PointerEventData>();

    protected override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnUnRegister()
    {
        // Clearing every signal here leaves no references to subscribers once the view
        // unregisters.
        onClickSignal.RemoveAllListeners();
        onBeginDragSignal.RemoveAllListeners();
        onDragSignal.RemoveAllListeners();
        onEndDragSignal.RemoveAllListeners();

        base.OnUnRegister();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (haveDraged)
        {
            haveDraged = false;
            return;
        }

        if (!enableClick)
            return;

        onClickSignal.Dispatch(gameObject);
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        haveDraged = true;
        onBeginDragSignal.Dispatch(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDragSignal.Dispatch(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDragSignal.Dispatch(eventData);
    }
}
