/*
 * Sets up the spa scene and routes its next-scene button. Start hides the shared main character,
 * initialises the child SpaCharacterControl, builds the category bar and turns off multi-touch for
 * the scene. PlayEnd turns multi-touch back on.
 */
using UnityEngine;
using TabTale.Zenmenia;
using System;

public class SpaSceneManager : CCSceneBase
{
    DressCategory m_CurCategory;

    SpaCharacterControl m_CharacterControl;

    [SerializeField]
    GameSpaNozzleItemView m_NozzleView;

    GameObject m_Plant;
	
    [SerializeField]
    SceneNextButton m_NextSceneButton;

    SpaCategoryControl m_UIControl;

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected void InitCharacter()
    {
        m_CharacterManager.MainCharacter.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        InitCharacter();
        m_CharacterControl = GetComponentInChildren<SpaCharacterControl>();
        // The character control is initialised before InitCategory, whose first Cleanser selection
        // leads into character setup.
        m_CharacterControl.Init();
        m_UIControl = GetComponentInChildren<SpaCategoryControl>();
        m_UIControl.InitCategory();

        m_NextSceneButton.onClick = OnButtonClick;

        Input.multiTouchEnabled = false;
    }

    protected override void PlayEnd()
    {
        // Resets the main character's rotation only when the next-scene button is showing.
        if(m_NextSceneButton.gameObject.activeSelf)
        {
            m_CharacterManager.MainCharacter.transform.localEulerAngles = Vector3.zero;
        }
        Input.multiTouchEnabled = true;
        base.PlayEnd();
    }


    /// <summary>
    /// Clamps value between x and y whichever order they come in, so CheckValue(5, 3, 1) returns 3.
    /// </summary>
    float CheckValue(float value, float x, float y)
    {
        float min, max;
        if(x > y)
        {
            min = y;
            max = x;
        }else
        {
            min = x;
            max = y;
        }

        value = Mathf.Clamp(value, min, max);

        return value;
    }
	
    protected override void OnButtonClick(CCButton button)
    { 
        base.OnButtonClick(button);
        if (button.ButtonID == GameButtonID.Scene_Next)
        {
            // Goes to the party entrance and logs an analytics count when party entry is enabled
            // and the full version has not been purchased; otherwise it goes to the cover shoot.
            if(StarData.Instance.PartyEnterEnable && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
            {
                CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneID.Spa.GetFlurrySceneName());
                GameMainController.EnterScene(GameSceneID.PartyEntrance);
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
            }else
            {
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.CoverShoot);
                GameMainController.EnterScene(GameSceneID.CoverShoot);
            }

        }
    }
	

}
