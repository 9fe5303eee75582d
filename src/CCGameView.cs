/*
 * Base view that registers with the injected BackButtonService while its listeners are registered,
 * and routes back presses to a virtual hook. Subclasses override OnBackButtonPress, whose default
 * only returns true.
 */
using UnityEngine;
using TabTale;

//UI View<->Context
public class CCGameView : GameView, IBackButtonListener
{
    [Inject]
    public BackButtonService backButtonService { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        SubscribeToBackButtonEvent();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        UnSubscribeFromBackButtonEvent();
    }

    public void SubscribeToBackButtonEvent() { backButtonService.AddListener(this); }
    public void UnSubscribeFromBackButtonEvent() { backButtonService.RemoveListener(this); }

    public bool HandleBackButtonPress()
    {
        return OnBackButtonPress();
    }

    protected virtual bool OnBackButtonPress()
    {
        return true;
    }
};
