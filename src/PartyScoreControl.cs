/*
 * Shows the score popup. It scales in, plays the firework and the score items, counts up the fans
 * gained, pops one star per trophy, and shows a guide hand on the close button three seconds
 * later. Closing the popup stops the guide, destroys the popup and dispatches GetPride if the full
 * version is bought, otherwise ShowStore.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using UnityEngine.UI;
using TabTale.Zenmenia;

public class PartyScoreControl : GameView
{
	[SerializeField]
	Text m_Score;

	[SerializeField]
	GameObject[] m_Stars;

	[SerializeField] ParticleSystem firework;

	[SerializeField] GameObject closeButton;
	[SerializeField]
	Text addFunsNum;
	[Inject]
	public PartyStepControlSignal partyStepSignal { get; set;}

	int m_StarCount = 0;
	int getFunsNum = 0;
	protected override void Awake()
	{
		base.Awake();
		foreach(GameObject go in m_Stars)
			go.transform.localScale = Vector3.zero;
		CCButton[] btns = GetComponentsInChildren<CCButton>();
		foreach(CCButton btn in btns) {
			btn.onClick = OnButtonClick;
		}
		transform.localScale = Vector3.zero;
	}

	protected override void Start()
	{
		base.Start();
		transform.localScale = Vector3.zero;
		m_StarCount = PartyData.Instance.TrophiesNum;
		StartCoroutine(PlayStar());

		addFunsNum.text = string.Format ("Total + {0} Fans ", 0);
		addFunsNum.gameObject.SetActive (false);
		getFunsNum = PartyData.Instance.CurShowAddFunsNum;
	}

	IEnumerator PlayStar()
	{
		LeanTween.scale(this.gameObject, Vector3.one, 0.5f);
		yield return new WaitForSeconds(0.5f);
		if (firework != null) {
			firework.Play ();
			CCSound.Play (GameAudioType.Score_FireWork);
		}
		var items = GetComponentsInChildren<PartyScoreItem>();
		CCSound.Play(this.gameObject, GameAudioType.Score_Score, true);
		foreach(PartyScoreItem item in items) {
			item.PlayScore();
		}


		yield return new WaitForSeconds(2f);
		CCSound.Stop (this.gameObject);
		addFunsNum.gameObject.SetActive (true);
		// Counts up at 500 fans per second: 1250 fans gives 2.5s, and the next wait is then 2.7s.
		// Zero fans gives a zero-length tween.
		float scoreAddTime = getFunsNum / 500.0f;
		LeanTween.value (addFunsNum.gameObject, (value) => {
			addFunsNum.text = string.Format("{0} + {1} {2} ", GameLocalization.Get("txt_common_total"), (int)value, GameLocalization.Get("txt_common_fans"));
		}, 
			0, getFunsNum, scoreAddTime);

		yield return new WaitForSeconds(scoreAddTime + 0.2f);
		int i = 0;
		// m_StarCount comes from TrophiesNum and indexes m_Stars, so it must not exceed the array
		// length. Stars pop 0.2s apart.
		while(i < m_StarCount) {
			GameObject star = m_Stars[i];
			LeanTween.scale(star, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutElastic);
			CCSound.Play ("4.05");
			i++;
			yield return new WaitForSeconds (0.2f);
		}

		guide = StartCoroutine(showGuide());
	}
	Coroutine guide;
	bool isGuidetip;
	IEnumerator showGuide()
	{
		yield return new WaitForSeconds (3f);
		isGuidetip = true;
		GameMainController.Guide.ShowHandClick (closeButton.transform.position);
	}

	/// <summary>
	/// Any button press stops a pending guide coroutine and hides the hand if it is already shown.
	/// Only Popup_Close closes the popup.
	/// </summary>
	void OnButtonClick(CCButton button)
	{
		if(button.ButtonID == GameButtonID.Popup_Close)
		{
			ClosePopup();
		}
		if (guide != null) {
			StopCoroutine (guide);
			if (isGuidetip) {
				GameMainController.Guide.HideHandClick ();
			}

		}
	}

	public void ClosePopup()
	{
		if (guide != null) {
			StopCoroutine (guide);
			if (isGuidetip) {
				GameMainController.Guide.HideHandClick ();
			}

		}
		Destroy (this.gameObject);
		if (StoreData.Instance.IsPurchased (GameProductID.FullVersion)) {
			partyStepSignal.Dispatch (DanceStep.GetPride);
		} else {
			partyStepSignal.Dispatch (DanceStep.ShowStore);
		}
	}
}
