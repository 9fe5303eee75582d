/*
 * Button for picking a transport on the party entrance screen, optionally gated behind a
 * rewarded-video lock. Start calls SetLockState, which gives every transport except Horse and Car
 * a DressButtonState. A locked button shows the rewarded-video offer on click instead of
 * selecting. Pressing moves the selection marker under the button, and clicks are logged to
 * analytics, with extra first-guide events while that guide is enabled.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class TransportItemButton : CCButton
{
	[SerializeField] private TransportType m_Transport;
    [SerializeField] private GameObject m_Selected;

	public TransportType transport
	{
		get { return m_Transport; }
	}
	
	protected override void Start()
	{
        base.Start();
        SetLockState();
	}

    /// <summary>
    /// The marker is aligned to this button's x and shown while pressed, then hidden on release. An
    /// unlocked click shows it again.
    /// </summary>
    protected override void OnButtonPress(bool press)
    {
        if (press)
        {
            m_Selected.transform.SetLocal_X(transform.localPosition.x);
            m_Selected.SetActive(true);
        }
        else
        {
            m_Selected.SetActive(false);
        }
    }
	
	protected override void OnButtonClick()
	{
		// While the party guide is enabled, the event label records the transport and whether it
		// was free, or locked with the video available or unavailable.
		if(GameMainController.Record.GetGuideEnable("firstguide_map_party"))
		{
		
		     if(m_StateControl != null && m_StateControl.IsLocked)
			 {
			     if(m_StateControl.RVState)
				 {
				 string methodName = string.Format("{0}_rv available",m_Transport.ToString());
				    CCFlurry.Count("FirstTimeFlow_7_Prom_Transport_PopUp_Click","Clicked",methodName);
				 }else{
				 string methodName = string.Format("{0}_rv unavailable",m_Transport.ToString());
				    CCFlurry.Count("FirstTimeFlow_7_Prom_Transport_PopUp_Click","Clicked",methodName);
				 }
			 }else{
			    string methodName = string.Format("{0}_free", m_Transport.ToString());
				CCFlurry.Count("FirstTimeFlow_7_Prom_Transport_PopUp_Click", "Clicked", methodName);
			 }
			 
	 	}
	    
		// Horse and Car never get a state control, so they always take the unlocked branch.
		if(m_StateControl != null  && m_StateControl.IsLocked)
		{
		    m_StateControl.ShowRV();
		}else{
		    base.OnButtonClick();
			m_Selected.transform.SetLocal_X(transform.localPosition.x);
			m_Selected.SetActive(true);
		if (m_Transport == TransportType.Horse || m_Transport == TransportType.Car)
        {
            //倒流数手动统计RV相关统计
            CCFlurry.Count("RV_Category_Free_Item_Clicked", "clicked", (GameSceneID.PartyEntrance).GetFlurrySceneName() + "_" + m_Transport.GetPrefabsName());
        }
		}
	}

    private DressButtonState m_StateControl;

    public void SetLockState()
    {
        // Horse and Car stay free, with no lock state at all.
        if (m_Transport == TransportType.Horse || m_Transport == TransportType.Car)
        {
            return;
        }

        // Loaded under this button with foreverLock cleared. Its rewarded-video id is the scene
        // name plus the prefab name, the same string the Horse and Car click event uses.
        m_StateControl = CCLoad.Load<DressButtonState>("transport_button_state", transform);
        m_StateControl.foreverLock = false;
        string id = (GameSceneID.PartyEntrance).GetFlurrySceneName() + "_" + m_Transport.GetPrefabsName();
        // The linked product and mini-store type depend on whether this is the default version.
        if (GameData.Instance.IsDefaultVersion)
        {
            m_StateControl.InitRVInfo(GameProductID.UltimateDance, id, CCMiniStoreType.DancePack);
        }
        else
        {
            m_StateControl.InitRVInfo(GameProductID.NoAds, id, CCMiniStoreType.Normal);
        }
    }
	
}
