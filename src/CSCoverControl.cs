/*
 * Shows the cover photo the player selected. The selection signal picks the photo and caption
 * sprites by ID and copies the photo texture onto the background mesh. The show signal swaps
 * between the selected cover with its caption and the normal background. Listeners are added and
 * removed in matching pairs over the view's lifecycle.
 */
using UnityEngine;

using TabTale;
using UnityEngine.UI;
using TouchScript;
using TouchScript.Gestures;


public class CSCoverControl : GameView
{
    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }

    [SerializeField]
    Sprite[] m_PhotoCoverArray;
    [SerializeField]
    Sprite[] m_CoverText;

    [SerializeField]
    GameObject m_Nomal_Bg;
    [SerializeField]
    Image m_SelectedCover;
    [SerializeField]
    Image m_SelectedText;

    [SerializeField]
    MeshRenderer m_BgMeshRenderer;

    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CoverShowSingal.AddListener(SetCoverEnable);
        m_SelectedSingal.AddListener(SetPhotoCover);
    }
    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CoverShowSingal.RemoveListener(SetCoverEnable);
        m_SelectedSingal.RemoveListener(SetPhotoCover);
    }

    protected override void Start()
    {
		base.Start ();
    }

    public void SetCoverEnable(bool enable)
    {
        // The cover and caption images may be unassigned here, but m_Nomal_Bg must be assigned.
        if(m_SelectedCover != null)
        {
            m_SelectedCover.gameObject.SetActive(enable);
        }
        if(m_SelectedText != null)
        {
            m_SelectedText.gameObject.SetActive(enable);
        }
        m_Nomal_Bg.SetActive(!enable);
    }
    
    void SetPhotoCover(CoverPhotoID ID)
    {
        // IDs 01 to 03 map to array slots 0 to 2; any other ID leaves both sprites unchanged and
        // re-applies the current cover texture.
        switch(ID)
        {
            case CoverPhotoID.CS_Cover_01:
                m_SelectedCover.sprite = m_PhotoCoverArray[0];
                m_SelectedText.sprite = m_CoverText[0];
                break;
            case CoverPhotoID.CS_Cover_02:
                m_SelectedCover.sprite = m_PhotoCoverArray[1];
                m_SelectedText.sprite = m_CoverText[1];
                break;
            case CoverPhotoID.CS_Cover_03:
                m_SelectedCover.sprite = m_PhotoCoverArray[2];
                m_SelectedText.sprite = m_CoverText[2];
                break;
        }
        // Renderer.material gives this renderer its own material instance, so the texture change
        // does not alter the shared material asset.
        m_BgMeshRenderer.material.SetTexture("_MainTex", m_SelectedCover.sprite.texture);
    }
}
