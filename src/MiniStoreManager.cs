/*
 * Runs a mini-store popup. It keeps one promo button, chosen from the static MiniType and the
 * current scene, and destroys the other scene and dance buttons. It scales its root in and out and
 * logs clicks and purchases to Flurry. Openers set MiniType before the popup starts, because Start
 * reads it only once. MiniStoreType is read later, when a click or purchase happens. A purchase
 * signal closes the popup. On a delayed close, if the current scene is still locked and is not
 * PartyEntrance, the scene-lock panel opens again.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class MiniStoreManager : CCPopupView
{
	[SerializeField] private GameObject m_ScaleRoot;

	[SerializeField] private GameObject m_AllItems;
	[SerializeField] private GameObject m_HairSalon;
	[SerializeField] private GameObject m_Spa;
	[SerializeField] private GameObject m_CoverShoot;
	[SerializeField] private GameObject m_DancePack;
	[SerializeField] private GameObject m_DanceMove;
	[SerializeField] private GameObject m_DanceTime;
	[SerializeField] private GameObject m_FullVersion;

	/// <summary>
	/// Static, so the value set by whoever opens the popup carries over to the instance; it picks
	/// the Flurry count-path suffix and the purchase report category.
	/// </summary>
	public static CCStoreType MiniStoreType = CCStoreType.ItemMini;
	public static CCMiniStoreType MiniType = CCMiniStoreType.Normal;

	/// <summary>
	/// The button that survives; DestoryButton compares each button against it, so it must be
	/// assigned before the destroy calls.
	/// </summary>
	GameObject m_ShowButton;

	[Inject]
	public GameMainController m_MainControl { get; set; }

	[Inject]
	public StoreData m_StoreData { get; set; }

	[Inject]
	public ProducteItemClickSingle m_ProducteClickSingle { get; set; }

	[Inject]
	public StoreUpdateStateSignal m_UpdateStoreStateSingal { get; set; }

	protected override void AddListeners ()
	{
		m_ProducteClickSingle.AddListener (OnProductClick);
		m_UpdateStoreStateSingal.AddListener (AfterPurchased);
		base.AddListeners ();
	}
	
	protected override void RemoveListeners ()
	{
		m_ProducteClickSingle.RemoveListener (OnProductClick);
		m_UpdateStoreStateSingal.RemoveListener (AfterPurchased);
		base.RemoveListeners ();
	}

	protected override void Start ()
	{
		base.Start ();
		popupkey = "store";

		InitButton ();
	}

	/// <summary>
	/// Example: with MiniType set to DanceMove, m_DanceMove is kept and HairSalon, Spa, CoverShoot,
	/// DancePack, DanceTime and AllItems are destroyed.
	/// </summary>
	void InitButton ()
	{
		switch (MiniType) {
		case CCMiniStoreType.Normal:
			{
				InitNormalButton ();
				break;
			}

		case CCMiniStoreType.DanceTime:
			{
				m_ShowButton = m_DanceTime;
				break;
			}

		case CCMiniStoreType.DanceMove:
			{
				m_ShowButton = m_DanceMove;
				break;
			}

		case CCMiniStoreType.DancePack:
			{
				m_ShowButton = m_DancePack;
				break;
			}
			default:
			{
				break;
			}
		}
		m_ShowButton.SetActive (true);
		DestoryButton (m_HairSalon);
		DestoryButton (m_Spa);
		DestoryButton (m_CoverShoot);
		DestoryButton (m_DancePack);
		DestoryButton (m_DanceMove);
		DestoryButton (m_DanceTime);
		DestoryButton (m_AllItems);
	}

	/// <summary>
	/// Any scene other than HairSalon, Spa or CoverShoot falls back to the all-items button.
	/// </summary>
	void InitNormalButton ()
	{
		GameSceneID sceneID = GameData.Instance.CurSceneID;
		switch (sceneID) {
		case GameSceneID.HairSalon:
			{
				m_ShowButton = m_HairSalon;
				break;
			}

		case GameSceneID.Spa:
			{
				m_ShowButton = m_Spa;
				break;
			}

		case GameSceneID.CoverShoot:
			{
				m_ShowButton = m_CoverShoot;
				break;
			}
			
		default:
			{
				m_ShowButton = m_AllItems;
				break;
			}
		}
	}

	void DestoryButton (GameObject button)
	{
		if (button != m_ShowButton) {
			GameObject.Destroy (button);
		}
	}

	/// <summary>
	/// Places the full-version button at y 2 when it is the kept button, and at y 111 otherwise.
	/// </summary>
	void SetFullVersionButton ()
	{
		if(m_ShowButton == m_FullVersion){
			m_ShowButton.transform.localPosition = new Vector3 (0f, 2f, 0f);
		}else{
			m_FullVersion.transform.localPosition = new Vector3 (0f, 111f, 0f);
		}
	}

	protected override bool OnBackButtonPress ()
	{
		OnProductClick("Close"); 
		ClosePopup();
		return true;
	}

	protected override void OnButtonClick (CCButton button)
	{
		switch (button.ButtonID) {
		case GameButtonID.Popup_Close:
			{
				ClosePopup();
				OnProductClick("Close");
				break;
			}
		case GameButtonID.Store_Gostore:
			{
				// Closes this view directly; the default version opens the main store by
				// PlayerKey, and other versions open the B-type panel by name.
				_view.Close();
				if(GameData.Instance.IsDefaultVersion){
					m_MainControl.ShowPopup(PlayerKey.Store_MainStore);
				}else{
					m_MainControl.ShowPopup("Panel_MainStore_BType");
				}
				OnProductClick("Main_Store");
				break;
			}

		default:
			{

				break;
			}
		}
	}

	void AfterPurchased ()
	{
		SendPurchasedFlurry ();
		ClosePopup ();
	}

	public override void OnDelayClose ()
	{
		base.OnDelayClose ();


		// After closing, prompts the scene lock again if the current scene is still locked, except
		// at PartyEntrance.
		if (GameData.Instance.CurSceneID != GameSceneID.PartyEntrance
		    && m_StoreData.IsSceneLocked (GameData.Instance.CurSceneID)) {
			m_MainCtrl.ShowPopup ("Panel_SceneLock");
		}
	}

	void SendPurchasedFlurry ()
	{
		GameSceneID sceneID = m_MainCtrl.gameData.CurSceneID;
		CCFlurry.OnPurchase (sceneID,MiniStoreType);
	}

	/// <summary>
	/// Example: for an ItemMini store in a given scene, logs SceneName plus "_ItemsMinistore" with
	/// "Click" and the item; a store type other than ItemMini or ActivityMini logs nothing.
	/// </summary>
	void OnProductClick(string pItem)
	{
		if (string.IsNullOrEmpty (pItem)) {
			return;
		}
		string countPath = string.Empty;
		if (MiniStoreType == CCStoreType.ItemMini) {
			countPath = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_ItemsMinistore";
		} else if (MiniStoreType == CCStoreType.ActivityMini) {
			countPath = CCFlurry.SceneName(GameData.Instance.CurSceneID) + "_ActivityMinistore";
		}
		
		if (string.IsNullOrEmpty (countPath)) {
			return;
		}
		
		CCFlurry.CountWithLuanchInfo (countPath,"Click",pItem);
	}

	/// <summary>
	/// The returned 0.5 seconds matches the tween length, in which the scale root grows from zero
	/// to full size.
	/// </summary>
	protected override float Show ()
	{
		this.transform.localScale = Vector3.one;
		m_ScaleRoot.transform.localScale = Vector3.zero;
		this.gameObject.SetActive (true);
		
		LeanTween.scale(m_ScaleRoot,Vector3.one,0.5f).setEase(LeanTweenType.easeInOutSine);
		
		return 0.5f;
	}
	
	protected override float Hide ()
	{
		LeanTween.scale(m_ScaleRoot,Vector3.zero,0.5f).setEase(LeanTweenType.easeInOutSine);
		
		return 0.5f;
	}
}
