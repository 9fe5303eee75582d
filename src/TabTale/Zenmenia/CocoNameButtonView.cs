/*
 * Defines a UI button that reacts to pointer input, a named strange signal, an optional back
 * button and an optional timed auto-click. Every click path ends in OnButtonClicked, which can
 * toggle between two sprites and fire a UnityEvent, then dispatches the button's name on
 * GameCommonNameButtonSignal. HandleCommonNameButtonSignal lets other code click a button by name.
 * Registration records the starting scale and sprite, then blocks clicks for disableButtonTime
 * seconds.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TabTale.Zenmenia
{
	#region strange ioc key name

	public class GameCommonNameButtonSignal : Signal<string>
	{

	}

	public class HandleCommonNameButtonSignal : Signal<string>
	{

	}

	#endregion

	public class CocoNameButtonView : CCGameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		// Handle the back button event
		[SerializeField]
		bool handleBackButton = false;
		// Handle common button click event
		public bool handleClick = true;
		// Handle button events
		public bool handleEvents = false;

		public bool enableButton = true;

		// Handle ui scale action
		public bool handleScale = true;
		/// <summary>
		/// Scale applied while pressed; OnPointerUp restores the scale recorded at registration.
		/// </summary>
		public Vector3 toScale = Vector3.one * 1.1f;

		[SerializeField]
		string selfButtonName = "NoName";
		public bool handleNameSignal = false;

		// Handle Image
		public bool handleImage = false;
		public Sprite toSprite;
		/// <summary>
		/// The sprite the Image had at registration, shown whenever isOn is false.
		/// </summary>
		Sprite recordSprite;
		Image selfImage;
		public bool isOn = false;

		// Handle button click events
		public UnityEvent targetEvent;

		Vector3 fromScale = Vector3.one;

		#region properties

		[Inject]
		public GameCommonNameButtonSignal nameButtonSignal
		{
			get;
			set;
		}

		[Inject]
		public HandleCommonNameButtonSignal handleNameButtonSignal
		{
			get;
			set;
		}

		[Inject]
		public SoundManager soundManager
		{
			get;
			set;
		}

		#endregion

		#region strange ioc register and unregister 
		protected override void OnRegister()
		{
			base.OnRegister();

			fromScale = transform.localScale;
			selfImage = GetComponent<Image>();
			// SetSpriteStatus right after this applies isOn, so with isOn true the Image starts on
			// toSprite.
			recordSprite = selfImage == null ? null : selfImage.sprite;

			SetSpriteStatus(isOn);

			if (handleNameSignal)
			{
				handleNameButtonSignal.AddListener(HandleNameButtonEvent);
			}

			if(handleBackButton)
			{
				SubscribeToBackButtonEvent();
			}

			// Clicks stay blocked until the ResumeButtonClick invoke fires after disableButtonTime
			// seconds.
			enableButton = false;

			Invoke("ResumeButtonClick", disableButtonTime);

			if(autoWorkClick)
			{
				Invoke("AutoButtonClick", autoWorkTime);
			}
		}

		#endregion

		#region auto button and resume button

		public float disableButtonTime = 0;

		void ResumeButtonClick()
		{
			enableButton = true;
		}

		public bool autoWorkClick = false;

		public float autoWorkTime = 5;

		void AutoButtonClick()
		{
			if(handleClick)
			{
				OnButtonClicked();
			}
		}

		#endregion

		#region remove listener

		protected override void OnUnRegister()
		{
			if(autoWorkClick)
			{
				// CancelInvoke with no argument cancels every pending invoke on this component,
				// including ResumeButtonClick.
				CancelInvoke();
			}

			if (handleNameSignal)
			{
				handleNameButtonSignal.RemoveListener(HandleNameButtonEvent);
			}

			if (handleBackButton)
			{
				UnSubscribeFromBackButtonEvent();
			}

			base.OnUnRegister();
		}

		#endregion

		#region button ui logic

		void SetSpriteStatus(bool pStatus)
		{
			if(selfImage == null)
			{
				return;
			}

			var _toSprite = pStatus ? toSprite : recordSprite;
			selfImage.sprite = _toSprite;
		}

		#endregion

		#region Unity UI Button Events

		public void OnPointerClick(PointerEventData eventData)
		{
			if(!enableButton)
			{
				return;
			}

			if (handleClick)
			{
				// A real click cancels the pending auto-click so it cannot fire a second time.
				CancelInvoke();
				OnButtonClicked();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if(!enableButton)
			{
				return;
			}

			if (handleClick && handleScale)
			{
				transform.localScale = toScale;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!enableButton)
			{
				return;
			}

			if (handleClick && handleScale)
			{
				transform.localScale = fromScale;
			}
		}

		#endregion

		public void OnButtonClicked()
		{
			if(!enableButton)
			{
				return;
			}

			if(handleImage)
			{
				// Each click flips isOn, so clicks alternate between toSprite and the recorded
				// sprite.
				isOn = !isOn;
				SetSpriteStatus(isOn);
			}

			if(handleEvents)
			{
				targetEvent.Invoke();
			}

			nameButtonSignal.Dispatch(selfButtonName);
		}

		void HandleNameButtonEvent(string pTargetButtonName)
		{
			if(string.IsNullOrEmpty(pTargetButtonName))
			{
				return;
			}

			// Every listening button receives each dispatch; only the one whose name matches
			// reacts.
			if(selfButtonName == pTargetButtonName)
			{
				OnButtonClicked();
			}
		}

		protected override bool OnBackButtonPress()
		{
			// Back button presses click this button and always report as handled.
			OnButtonClicked();
			return true;
		}
	}
}
