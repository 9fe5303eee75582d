/*
 * Represents a house on the map that tints its image grey while the store data reports its scene
 * locked, and drops clicks where the pointer moved more than 10 pixels horizontally between press
 * and release, so a map drag is not taken as a tap. AddListeners subscribes UpdataLockState to the
 * store price signal and caches the Image. Accepted clicks run the base handling and then
 * onHouseClick with this button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class MapHouseButton : CCButton 
{
    [SerializeField]
    GameSceneID m_SceneID;
    Color32 maskColor = new Color32(128, 128, 128 , 255);
    Color32  normalColor = Color.white;
    bool mSceneLocked = false;
    bool mScenceUnClick = false;
    /// <summary>
    /// The default empty lambda lets OnButtonClick invoke the delegate without a null check.
    /// </summary>
    public Action<MapHouseButton> onHouseClick = (MapHouseButton t) => { };


    Image mHouseImage;
    Vector2 originPos;
    Vector2 endPos;

    [Inject]
    public GameMainController m_MianCtrl { get; set; }
    #region lifecycle

    [Inject]
    public StoreUpdatePriceSignal m_StoreUpdate { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_StoreUpdate.AddListener(UpdataLockState);
        // The image is cached here, so UpdataLockState and the scenceUnClick setter depend on
        // AddListeners having run first.
        mHouseImage = GetComponent<Image>();
    }

    protected override void RemoveListeners()
    {
        m_StoreUpdate.RemoveListener(UpdataLockState);
        base.RemoveListeners();
    }
    public  GameSceneID sceneId
    {

        get { return m_SceneID; }
    }

    bool GetSceneLockStatus(GameSceneID pSceneID)
    {
        return StoreData.Instance.IsSceneLocked(pSceneID);
    }
    public void  UpdataLockState()
    {
        mSceneLocked = GetSceneLockStatus(m_SceneID);
        if (mSceneLocked)
        {
            mHouseImage.color = maskColor;
        }
        else
        {
            mHouseImage.color = normalColor;
            MapSceneManager _mapMgr = GameObject.FindObjectOfType<MapSceneManager>();
            // An unlocked scene also has the MapSceneManager in the scene look at its image, which
            // is searched for again on every update.
            _mapMgr.setPartyLock(m_SceneID, mHouseImage);
        }
    }
    public bool scenceUnClick
    {

        get
        {
            return  mScenceUnClick;

        }

        set
        {
            mScenceUnClick = value;
            // This shares maskColor with the lock tint, so whichever of the two states was set
            // last decides the colour.
            mHouseImage.color = mScenceUnClick ? maskColor : normalColor;
        }
    }

	protected override void OnButtonClick()
    {
        
        // This compares the x positions from the latest press-down and press-up and ignores
        // vertical motion. For example, a press at x=100 and a release at x=115 gives 15, so the
        // click is dropped. A release at x=108 gives 8, so the click goes through.
        if (Mathf.Abs(endPos.x - originPos.x)> 10)
        {
            
            return;
        }
        base.OnButtonClick();

        
		    onHouseClick.Invoke(this);
	}

    public override void OnButtonPressDown(PointerEventData eventData)
    {
        base.OnButtonPressDown(eventData);
        originPos = eventData.position;
    }

    public override void OnButtonPressUp(PointerEventData eventData)
    {
        base.OnButtonPressUp(eventData);
        endPos = eventData.position;
        
        
    }
    #endregion

}
