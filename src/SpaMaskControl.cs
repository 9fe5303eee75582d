/*
 * Runs the cucumber step of the mask category. Each SpaPasteButton child reports pastes and
 * removals through callbacks that change a shared counter. Once the cleanser is finished and at
 * least two cucumbers are on, CheckFaceFinished runs its work once: it hides the plant control,
 * spawns a tray and sends each cucumber to its tray slot for removal. When the counter drops back
 * to zero, the tray is dismissed, the nozzle is shown, and dragging and eye opening are turned
 * back on.
 */
using UnityEngine;

public class SpaMaskControl : MonoBehaviour 
{
    [SerializeField]
    GameObject m_CucumberParent;

    [SerializeField]
    GameObject m_MaskParent;

    SpaPlantControl m_PlantControl;

    [SerializeField]
    SpaTrayView m_TrayPrefab;
    SpaTrayView m_Tray;

    /// <summary>
    /// Collected once in Start from all children; each one's array index also picks its tray slot
    /// in CheckFaceFinished.
    /// </summary>
    SpaPasteButton[] m_Cucumbers;

    bool m_finisehd = false;

    int m_Cucumbercount = 0;

	void Start () 
    {
        m_PlantControl = GetComponentInParent<SpaPlantControl>();
        m_Cucumbers = GetComponentsInChildren<SpaPasteButton>();
        foreach(var cucumber in m_Cucumbers)
        {
            cucumber.onPasteFinished = (SpaPasteButton button)=>{
                AddCucumber();
                CheckFaceFinished();
            };

            cucumber.onRemoveFinished = (SpaPasteButton button)=>{
                RemoveCucumber();
                // A count at or below zero means every pasted cucumber has been removed.
                if(IsCucumberRemoveFinished())
                {
                    ShowNozzel();
                    SpaData.Instance.isPasteMask = false;
                    SpaData.Instance.canDrag = true;
                    SpaData.CharacterControl.SetEyeOpenEnable(true);
                }
            };
            
        }

	}

    void OnDestroy()
    {
        if(m_Tray != null)
        {
            Destroy(m_Tray.gameObject);
            m_Tray = null;
        }

        if(m_Cucumbers != null)
        {
            foreach(var cucumber in m_Cucumbers)
            {
                if(cucumber != null)
                    Destroy(cucumber.gameObject);
            }
            m_Cucumbers = null;
        }

    }
    public void  ShowNozzel()
    {
        if(m_Tray != null)
        {
            m_Tray.Hide(()=>{
                Destroy(m_Tray.gameObject);
                m_Tray = null;
            }); 
        }
        m_PlantControl.nozzle.Show();
    }

    public void CheckFaceFinished()
    {
        if(!SpaData.Instance.IsCleaserFinished()) return;
        if(!IsCucumberAddFinished()) return;
        // This flag makes sure the tray is created only once, even though every paste calls this
        // method.
        if(m_finisehd)
            return;
        m_finisehd = true;
        CCDragButton.m_CurDrag = null;
        GameMainController.Instance.SetTouchEnable(true);
        m_PlantControl.Hide();

        GameObject trayGO = Instantiate(m_TrayPrefab.gameObject) as GameObject;
        // The tray is parented next to the plant control rather than under it, so the plant's
        // slide does not carry the tray with it.
        trayGO.transform.SetParent(m_PlantControl.transform.parent, false);
        m_Tray = trayGO.GetComponent<SpaTrayView>();
        m_Tray.Show(()=>{
            for(int i = 0; i < m_Cucumbers.Length; i++)
            {
                m_Cucumbers[i].PrepareRemove(m_Tray.GetIconPosTrans(i));
            }
        });

    }

    void AddCucumber()
    {
        m_Cucumbercount++;
    }

    void RemoveCucumber()
    {
        m_Cucumbercount--;
    }

    bool IsCucumberAddFinished()
    {
        // Two pasted cucumbers complete the add step; the counter itself has no upper limit.
        return (m_Cucumbercount >= 2);
    }

    bool IsCucumberRemoveFinished()
    {
        return (m_Cucumbercount <= 0);
    }

    public void HideMask()
    { 
        m_MaskParent.gameObject.SetActive(false);
        m_MaskParent.transform.SetLocal_X(0);
    }

    public void HideCucumber()
    {
        m_CucumberParent.gameObject.SetActive(false);
    }

}
