/*
 * Runs the scene-lock popup. When the popup shows, one coroutine switches it to the mini store
 * after one second, and another makes the back button pulse. A static ShowTime counter limits that
 * automatic switch to one per ClearShowTime reset. Both the Scene_Back button and the hardware
 * back press leave for the Map scene.
 */
using System;
using System.Collections;
using strange.extensions.mediation.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class SceneLockManager : CCPopupView
{
	/// <summary>
	/// Static counter shared by all instances; ShowMiniStore proceeds only while it is 0, and
	/// ClearShowTime resets it.
	/// </summary>
	private static int ShowTime = 0;

	[SerializeField] CCButton m_BackButton;
	[SerializeField] GameObject m_TimeCountDown;
	[SerializeField] GameObject m_ScaleRoot;

	[Inject]
	public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

	protected override void Awake()
	{
		base.Awake();
		m_BackButton.onClick = OnButtonClick;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		switch (button.ButtonID) {
		case GameButtonID.Store_Ministore:
		{
				_view.Close ();
				// Marking the popup closed makes a pending ShowMiniStore coroutine exit after its
				// wait, so the mini store does not open twice.
				m_status = PopupStatus.Close;
				MiniStoreManager.MiniType = CCMiniStoreType.Normal;
				m_MainCtrl.ShowPopup (PlayerKey.Store_MiniStore);
				MiniStoreManager.MiniStoreType = CCStoreType.ActivityMini;
			break;
		}

		case GameButtonID.Scene_Back:
			{
				StopAllCoroutines ();
                CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
				GameMainController.EnterScene (GameSceneID.Map);
				break;
			}
		default:
			break;
		}
	}

	protected override bool OnBackButtonPress()
	{
		// While touch is disabled, the back press is consumed without leaving the scene.
		if (!m_MainCtrl.GetTouchEnable()) {
			return true;
		}
		StopAllCoroutines ();
        CCBehavior.SetSceneState(SceneEnterEventType.From_Other, GameSceneID.Map);
		GameMainController.EnterScene (GameSceneID.Map);
		ClosePopup();
		return true;
	}

	public override void OnDelayClose()
	{
		base.OnDelayClose();
	}

	protected override void OnShow()
	{
		base.OnShow ();
		StartCoroutine (ShowMiniStore ());
		StartCoroutine (ShowBackGuide ());
	}

	IEnumerator InitCountDown ()
	{
		if (m_TimeCountDown == null) {
			yield break;
		}
		if(m_MainCtrl.gameData.CurSceneID!=GameSceneID.CoverPage)
		{
			m_TimeCountDown.SetActive(false);
			yield break;
		}
		Text mCountDownText = m_TimeCountDown.GetComponentInChildren<Text>();
		if (mCountDownText == null)
		{
			m_TimeCountDown.SetActive(false);
			yield break;
		}

		while (true)
		{
			TimeSpan remainingTime = DailySceneLockData.Instance.GetTimeSpan();
			if (remainingTime.TotalSeconds <= 0)
			{
				m_RequestUpdatePriceSignal.Dispatch();
				ClosePopup();
				yield break;
			}
			
			string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
			mCountDownText.text = timeText;
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Example: on the first show, ShowTime goes from 0 to 1. After one second, if the popup has
	/// not been closed, it is swapped for the mini store. Later shows exit at once until
	/// ClearShowTime runs.
	/// </summary>
	IEnumerator ShowMiniStore ()
	{
		if(ShowTime!=0)
		{
			yield break;
		}
		ShowTime++;
		if(ShowTime>100)
		{
			ShowTime=100;
		}
		yield return new WaitForSeconds (1f);
		if (m_status == PopupStatus.Close) {
			yield break;
		}
		_view.Close ();
		MiniStoreManager.MiniType = CCMiniStoreType.Normal;
		m_MainCtrl.ShowPopup (PlayerKey.Store_MiniStore);
		MiniStoreManager.MiniStoreType = CCStoreType.ActivityMini;
	}

	public static void ClearShowTime ()
	{
		ShowTime = 0;
	}



	/// <summary>
	/// Returning 0 closes the popup with no animation delay.
	/// </summary>
	protected override float Hide()
	{
		return 0;
	}
	
	IEnumerator ShowBackGuide ()
	{
		yield return new WaitForSeconds (1f);
		
		// Loops between the current scale and 1.1 times that scale indefinitely.
		LeanTween.scale (m_BackButton.gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong ();
		
	}

	protected override float Show ()
	{
		this.transform.localScale = Vector3.one;
		m_ScaleRoot.transform.localScale = Vector3.zero;
		this.gameObject.SetActive (true);
		
		LeanTween.scale(m_ScaleRoot,Vector3.one,0.5f).setEase(LeanTweenType.easeInOutSine);
		
		return 0.5f;
	}
}
