/*
 * Locks a button behind a rewarded video outside the default game version. While the loaded state
 * reports locked, the listed behaviours stay disabled and clicks call ShowRV. Once it unlocks,
 * they are re-enabled, and the state object and this component are destroyed.
 */
using UnityEngine;

public class SpaDrageButtonStateControl : CCButton
{
	[SerializeField] string key;
	[SerializeField] MonoBehaviour[] lockComponent;

	public ButtonStateControl m_StateControl;

	public void SetLockState(bool foreverLock, string key)
	{
		// Each call loads a new state object under this transform.
		m_StateControl = CCLoad.Load<DressButtonState> ("dress_button_state", this.transform);
		m_StateControl.InitRVInfo (GameProductID.NoAds, key, foreverLock);
	}

	// Use this for initialization
	protected override void Start ()
	{
		if (!TabTale.Zenmenia.GameData.Instance.IsDefaultVersion) {
			SetLockState (false, key);
			if (m_StateControl != null && m_StateControl.IsLocked) {
				foreach (var item in lockComponent) {
					item.enabled = false;
				}
			} else {
				Destroy (m_StateControl.gameObject);
				Destroy (this);
			}
		} else {
			Destroy (this);
		}
		// This still runs after Destroy(this), because Unity carries out Destroy only at the end
		// of the current frame.
		base.Start ();
		
	}

	protected override void OnButtonClick ()
	{
		if (m_StateControl != null && m_StateControl.IsLocked) {
			m_StateControl.ShowRV ();
		} else {
			base.OnButtonClick ();
		}
	}

	void OnShowRVOver (ButtonStateControl stateControl)
	{
		foreach (var item in lockComponent) {
			item.enabled = true;
		}
		Destroy (m_StateControl.gameObject);
		Destroy (this);
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_StateControl != null && !m_StateControl.IsLocked) {
			foreach (var item in lockComponent) {
				item.enabled = true;
			}
			Destroy (m_StateControl.gameObject);
			Destroy (this);
		}
	}
}
