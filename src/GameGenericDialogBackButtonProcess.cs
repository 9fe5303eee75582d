/*
 * Lets the back button close a dialog: while the view's listeners are registered, it sits in
 * BackButtonService's listener list, and a press calls the sibling UGuiGeneralDialog's close
 * handler.
 */
using TabTale;

using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

using strange.extensions.signal.impl;


public class GameGenericDialogBackButtonProcess : GameView, IBackButtonListener
{
	[Inject]
	public BackButtonService backButtonService
	{
		get;
		set;
	}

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

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener(this);
	}
	
	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}

	public bool HandleBackButtonPress()
	{
		var generic = GetComponent<UGuiGeneralDialog>();
		if(generic != null)
		{
			generic.OnCloseClick();
			return true;
		}

		// Returns false when no UGuiGeneralDialog is attached, so the press counts as unhandled.
		return false;
	}
}
