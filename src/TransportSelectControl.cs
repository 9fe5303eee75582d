/*
 * Transport picker popup with key "Transport_Select", the key the scene manager checks when a
 * popup closes. Clicking a transport item stores it in PartyEntranceData, closes the popup and
 * turns off the scene's blur. The back button acts as a click on the default button.
 */
using UnityEngine;

public class TransportSelectControl : CCPopupView
{
	private TransportType m_SelectedTransport;

    [SerializeField]
    private CCButton defaultSelectButton;
	
    protected override void Awake() 
    {
        base.Awake();
        popupkey = "Transport_Select";

        CCFlurry.Count("RV_Category_Open", "Automatically", GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.PartyEntrance) + "_TransportSelect");
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        if (button is TransportItemButton)
        {
            m_SelectedTransport = (button as TransportItemButton).transport;
            PartyEntranceData.Instance.transport = (button as TransportItemButton).transport;

            ClosePopup();

            // stop camera blur
            RapidBlurEffect effect = GameObject.FindObjectOfType<RapidBlurEffect>();
            // The blur parameters are set to zero as well as the component being disabled.
            effect.BlurSpreadSize = 0;
            effect.BlurIterations = 0;
            effect.DownSampleNum = 0;
            effect.enabled = false;

            CCFlurry.Count("Main_Scene_Trasport_Selected", "Selected", PartyEntranceData.Instance.transport.ToString());
        }
    }
    
    protected override void PlayEnd()
    {
        base.PlayEnd();
    }
    
    public override void OnDelayClose()
    {
        // If no transport was picked, Car is written to the shared data on close, so this path
        // never leaves the transport as None.
        if (m_SelectedTransport == TransportType.None)
        {
            m_SelectedTransport = TransportType.Car;
        }

        PartyEntranceData.Instance.transport = m_SelectedTransport;
        base.OnDelayClose();
    }

    protected override bool OnBackButtonPress()
    {
        // Back acts as a click on defaultSelectButton and then reports the press as handled.
        OnButtonClick(defaultSelectButton);
        return true;
    }
}
