/*
 * Drives a lockable Unity button that can be unlocked by a rewarded video, by gold, or by a
 * purchase. UpdateState reads the lock from StoreData and shows one of four looks (free video,
 * locked, gold, released) by toggling child objects. It runs on init and whenever the refresh or
 * price-update signal fires. ShowRV handles a tap: gold buttons dispatch a gold purchase, locked
 * buttons with a video on offer request an ad, and other locked buttons open the mini store or the
 * full-version purchase. Each result handler unsubscribes itself, unlocks and records the item,
 * plays effects and dispatches the refresh signal.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using TabTale.Publishing;
using System;
using strange.extensions.signal.impl;

public class ButtonStateControl : GameView
{

    #region INJECTION

    [Inject] public UpdateRvButtonSignal refreshRvSignal { get; set; }

    [Inject] public RequestRewardedAdsSignal requestRvSignal { get; set; }

    [Inject] public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    [Inject] public IRewardedAds rewardedAds {get;set;}

    [Inject] public GameMainController m_MainControl { get; set; }

    [Inject] public GameData m_GameData { get; set; }

    [Inject] public StoreData m_StoreData { get; set; }

    [Inject] public StoreUpdatePriceSignal m_RequestUpdatePriceSignal { get; set; }

    [Inject] public GameGoldModel m_gold { get; set; }

    [Inject] public GoldBuySignal mGoldBuySignal { get; set; }

    [Inject] public GoldBugUpdataPrice mGoldUpdataPriceSignal { get; set; }

    #endregion

    [SerializeField]
    protected GameObject m_FreeObj;

    [SerializeField]
    protected GameObject m_LockObj;

    [SerializeField]
    public GameObject m_GoldObj;

    [HideInInspector]
    public bool IsLocked = false;
    public bool IsRvReady = false;

    /// <summary>
    /// Starts as a no-op lambda so it can be invoked without a null check. It is called only after
    /// a rewarded-video unlock, not after a gold unlock.
    /// </summary>
    public Action<ButtonStateControl> action_OnReleased = t => { };

    [HideInInspector]
    public bool foreverLock { get; set; }

    public bool isGoldLock { get; set; }

    public bool isRVLovk { get; set; }

    /// <summary>
    /// Cached from StoreData on each UpdateState of a locked button that is not gold-locked.
    /// </summary>
    private bool b_NoAdsPurchased = false;

    /// <summary>
    /// True only when the last UpdateState offered a rewarded video. ShowRV uses it to choose
    /// between requesting an ad and sending the player to the store.
    /// </summary>
    private bool m_bShowRVEnable = false;

    protected GameProductID m_ProductID;

    protected string m_RVKey = string.Empty;

    /// <summary>
    /// True only while locked with a video on offer. StoreState covers the other locked case, and
    /// both are false once the button is unlocked.
    /// </summary>
    public bool RVState
    {
        get{
            if (IsLocked && m_bShowRVEnable)
                return true;

            return false;
        }
    }

    public bool StoreState
    {
        get{
            if (IsLocked && !m_bShowRVEnable)
                return true;

            return false;
        }
    }

    #region Init
    protected override void AddListeners()
    {
        base.AddListeners();
		refreshRvSignal.AddListener(UpdateState);
        m_RequestUpdatePriceSignal.AddListener(UpdateState);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
		refreshRvSignal.RemoveListener(UpdateState);
        m_RequestUpdatePriceSignal.RemoveListener(UpdateState);
        // The gold listener is added only in ShowRV, so removing it here drops a subscription that
        // is still waiting when the view goes away.
        mGoldUpdataPriceSignal.RemoveListener(GoldResultEvent);
    }

    


    /// <summary>
    /// Sets foreverLock before delegating so that the isRVLovk calculation and UpdateState both see
    /// the new value.
    /// </summary>
    public void InitRVInfo(GameProductID ID,string pRVKey, bool lockforever){
        foreverLock = lockforever;
        InitRVInfo(ID, pRVKey, CCMiniStoreType.Normal);
    }

    public void InitRVInfo(GameProductID ID, string pRVKey, CCMiniStoreType type = CCMiniStoreType.Normal)
    {
        // MiniStoreManager.MiniType is static and shared, so the button initialized last decides
        // its value.
        MiniStoreManager.MiniType = type;
        m_ProductID = ID;
        m_RVKey = pRVKey;
        // isGoldLock must already be set before this call, because it is read here and again in
        // UpdateState.
        isRVLovk = !isGoldLock && !foreverLock;
        UpdateState();
    }

	protected override void Start ()
	{
		base.Start ();
	}
    #endregion

    #region Public methods

    #region RV control
    public void UpdateState()
    {
        // An inactive button ignores refreshes and keeps its old look until it is refreshed while
        // active.
        if (!gameObject.activeSelf)
            return;

        UpdateLockState();

        if (IsLocked)    
        {
            // Gold locking skips all the ad checks. If m_gold already holds the key, the button
            // shows as released.
            if (isGoldLock)
            {
                if (!m_gold.ContainsItem(m_RVKey))
                {
                    SetGoldState();
                }
                else
                {
                    SetReleasedState();
                }
                return;
            }

            // For example, an ad that is ready with NoAds not bought gives the free state, which
            // logs an impression. If NoAds was bought, the button shows locked even though the ad
            // is ready.
            IsRvReady = rewardedAds.IsAdReady();
            b_NoAdsPurchased = m_StoreData.IsPurchased(GameProductID.NoAds);

            if (foreverLock)
            {
                SetLockState();
                m_bShowRVEnable = false;
            }
            else if (!b_NoAdsPurchased && IsRvReady)
            {
                SetFreeState();
                CCFlurry.RewardedVideosImpression(m_RVKey);
                m_bShowRVEnable = true;
            }
            else
            {
                SetLockState();
                CCFlurry.RewardedVideosNotImpression(m_RVKey);
                m_bShowRVEnable = false;
            }
        }
        else
        {
            SetReleasedState();
        }
    }

    protected virtual void SetLockState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(true);
        if (m_GoldObj != null)
            m_GoldObj.SetActive(false);
    }

    protected virtual void SetFreeState()
    {
        m_FreeObj.SetActive(true);
        m_LockObj.SetActive(false);
        if (m_GoldObj != null)
            m_GoldObj.SetActive(false);
    }

    protected virtual void SetGoldState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(false);
        if (m_GoldObj != null)
            m_GoldObj.SetActive(true);
    }

    protected virtual void SetReleasedState()
    {
        m_FreeObj.SetActive(false);
        m_LockObj.SetActive(false);
        if (m_GoldObj != null)
            m_GoldObj.SetActive(false);
    }

    protected virtual void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // The listener is removed before the key check, so a result for any key ends this button's
        // wait. A failed result or one for another key needs a new tap before the button listens
        // again.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
        if (pData.key != m_RVKey)
        {
            return;
        }

        if (!pResult)
        {
            return;
        }

        IsLocked = false;
        GameData.Instance.AddTempRelease(m_RVKey);
        OnRvReleased();
        // Every listening button re-runs UpdateState, which recomputes IsLocked from StoreData.
        refreshRvSignal.Dispatch();
		action_OnReleased(this);
    }

    protected virtual void GoldResultEvent(ButtonStateControl pBtn)
    {
        // Matches on the tapped button's m_RVKey, so a gold update for another button only ends
        // this button's wait.
        mGoldUpdataPriceSignal.RemoveListener(GoldResultEvent);
        if (pBtn.m_RVKey != m_RVKey)
        {
            return;
        }

        IsLocked = false;
        m_gold.AddItem(m_RVKey);
        OnGoldReleased();
        refreshRvSignal.Dispatch();
    }

    public bool ShowRV()
    {
        if (!gameObject.activeSelf)
            return false;

        // Returns true even when the gold item is already owned, in which case nothing is
        // dispatched.
        if (isGoldLock)
        {
            if (!m_gold.ContainsItem(m_RVKey))
            {
                mGoldUpdataPriceSignal.AddListener(GoldResultEvent);
                mGoldBuySignal.Dispatch(this);
            }
            return true;
        }

        // An unlocked button returns false, so the caller can treat the tap as an ordinary press.
        if (!IsLocked)
            return false;

        if(m_bShowRVEnable)
        {
            CCFlurry.RewardedVideosClicked(m_RVKey);
            rewardAdResultSignal.AddListener(RewardResultEvent);
            GameElementData data = new GameElementData(GameElementType.State, m_RVKey, 0);
            requestRvSignal.Dispatch(data);
        }
		else{
            // The default version opens the mini store as an item store. Other versions go
            // straight to the full-version purchase.
            if (GameData.Instance.IsDefaultVersion) {
                m_MainControl.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
                MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
            }
		    else
				m_MainControl.BuyFullVersion(null);
		}
        return true;
    }

    #endregion

    #endregion

    #region Private Methods

    protected virtual void UpdateLockState()
    {
        // In the non-default version, a locked item counts as unlocked once BTypeComplete is true.
        IsLocked = m_StoreData.IsItemLocked(m_ProductID, m_RVKey);
        if(!GameData.Instance.IsDefaultVersion && IsLocked)
        {
            IsLocked = !GameData.Instance.BTypeComplete;
        }
    }

    #endregion

    protected virtual void OnRvReleased()
    {
        // The particle effect is parented to the button's parent, not to the button itself.
        CCLoad.LoadGameObject("particle_getfree", transform.parent, true);

        CCSound.Play(GameAudioType.Button_Open);
    }

    protected virtual void OnGoldReleased()
    {
        CCLoad.LoadGameObject("particle_getfree", transform.parent, true);

        CCSound.Play(GameAudioType.Button_Open);
    }
}
