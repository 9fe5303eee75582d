/*
 * Shows a scene-transition interstitial ad inside a coroutine and waits until the location-closed
 * signal reports that it has ended. Show first checks eligibility. It then saves the current sound
 * setting, mutes sound, asks the location manager to show the ad and polls m_InterstitialFinished
 * once per frame. OnInterstitialFinished receives the signal, restores the saved sound setting and
 * sets that flag. The callback gets false when the ad is skipped, and true once the ad has closed
 * and a further 0.3 seconds have passed.
 */
using System;
using System.Collections;
using strange.extensions.mediation.impl;
using TabTale;
using TabTale.Zenmenia;
using TabTale.Publishing;
using UnityEngine;

public class CCInterstitialControl : GameView
{
    /// <summary>
    /// Show resets this flag before each display, and only OnInterstitialFinished sets it.
    /// </summary>
    bool m_InterstitialFinished = false;
    bool m_SoundEnable = false;

    [Inject]
    public LocationClosedSignal m_ResultSignal { get; set; }
    [Inject]
    public ILocationManager m_locationManager { get; set; }
    protected override void AddListeners()
    {
        base.AddListeners();
        m_ResultSignal.AddListener(OnInterstitialFinished);
    }
    protected override void RemoveListeners()
    {
        m_ResultSignal.RemoveListener(OnInterstitialFinished);
        base.RemoveListeners();
    }


	/// <summary>
	/// Returns false during the first session while CCBehavior.GameDuration is under 3, after NoAds
	/// has been bought, or when the SceneTransitions location is not ready.
	/// </summary>
	bool GetInsterstitialEnable ()
	{
		if(CCBehavior.SessionNumber==1 && CCBehavior.GameDuration<3){

			return false;
		}
        bool regularInterstitial = StoreData.Instance.IsPurchased(GameProductID.NoAds);
        if (regularInterstitial)
        {
            return false;
        }		
        if (!m_locationManager.IsReady(ApplicationLocation.SceneTransitions))
        {
            return false;
        }
		return true;
	}

	public IEnumerator  Show (Action<bool> onfinished=null)
	{
		if(!GetInsterstitialEnable())
		{
			if(onfinished!=null)
			{
				onfinished(false);
			}
			yield break;
		}
		m_InterstitialFinished = false;
        m_SoundEnable = CCSound.GetSoundEnable();
        CCSound.SetSoundEnable(false);
        Debug.LogWarning("Test : Insterstitial Start !!!");
        m_locationManager.Show(ApplicationLocation.SceneTransitions);
		while(!m_InterstitialFinished)
		{
			yield return new WaitForEndOfFrame();
		}
        yield return new WaitForSeconds(0.3f);
		if(onfinished!=null)
		{
			onfinished(true);
		}
    }

    void OnInterstitialFinished(LocationResult pLocationResult)
    {
        Debug.LogWarning("Test : OnInterstitialAdResutl is : " + pLocationResult);

        // Both the Interstitial and SceneTransitions locations end the wait; results for any other
        // location are ignored.
        if ((pLocationResult.location == ApplicationLocation.Interstitial) || (pLocationResult.location == ApplicationLocation.SceneTransitions))
        {
            Debug.LogWarning("Test : Insterstitial End !!!");
            CCSound.SetSoundEnable(m_SoundEnable);
			m_InterstitialFinished = true;
        }
    }
}
