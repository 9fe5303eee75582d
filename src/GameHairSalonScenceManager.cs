/*
 * Drives the hair salon scene. On Awake the shared HairSalonData lists are reset, and a 768-pixel
 * square render texture links the mirror camera to a raw image. PlayInit loads the "hairforsalon"
 * object onto the head bone, colours it with the character's hair colour, and hides the real hair
 * and head items. Step, animation, dye and water signals then move the scene through its steps,
 * and the finish signal reveals the next button. PlayEnd releases the mirror texture, restores the
 * hidden items, destroys the loaded hair and copies the salon colour onto the real hair.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using strange.extensions.mediation.impl;
using TabTale.Plugins.StrangeIoC.scripts.fw.mvcs.implementations;
using TabTale.Zenmenia;

/// <summary>
/// Applies a colour or a light-effect selection to every material in mats. The materials are used
/// as procedural materials, and their textures are rebuilt after each change.
/// </summary>
public class DefaultHairMatCtrl : MonoBehaviour
{
	public Material[] mats;
	public ParticleSystem hairPar;
	
	public void InitDefaultHaitMat(Color color)
	{
		for (int i=0; i<mats.Length; i++)
		{
			ProceduralMaterial tmpMat = mats[i] as ProceduralMaterial;
			tmpMat.SetProceduralColor("Output_Color", color);
			tmpMat.RebuildTextures();
		}
	}

	public void ChangeLightEffect(int index)
	{
		for (int i=0; i<mats.Length; i++)
		{
			ProceduralMaterial tmpMat = mats[i] as ProceduralMaterial;
			tmpMat.SetProceduralFloat("Input_Selection", (float)index);
			tmpMat.RebuildTextures();
		}
	}
}

public class GameHairSalonScenceManager : CCSceneBase
{
	#region Member

	//UI碰撞体
	[SerializeField]
	private Collider m_UICollider;

    public SceneNextButton nextBtn;
	public HairSalonAllItemView allItemView;

	public Camera m_MirCam;
	public RawImage m_MirImage;

	//人物
	Transform mCharacterTrans;
	CCCharacterAnimation mAnimCtrl;

	DefaultHairMatCtrl mHairCtrl;	

	/// <summary>
	/// Share of completed steps out of seven, set in PlayEnd.
	/// </summary>
	float process = 0;

	HairMoveAnimationControl moveHairControl;
	HairMoveAnimationControl moveWaterControl;
	HairSalonDyeWaterHideControl dropWaterControl;

	Animation fakeHairAnim;

	RenderTexture mirRT;

	HairSalonStepType m_CurStep;

	/// <summary>
	/// True when the current drag began on the UI collider; such drags do not rotate the character.
	/// </summary>
	bool isUGUITouched = false;
	/// <summary>
	/// Chosen at the start of each drag from the main direction of the first movement.
	/// </summary>
	bool m_IsDragRotating = false;
	#endregion

	#region Inject
	[Inject]
	public HairSalonSwitchAnimationSignal switchAnimation { get; set; }
	[Inject]
	public HairSalonToNextStepSignal toNextStepSignal { get; set; }
	[Inject]
	public HairSalonDyeAnimationSignal dyeAnimationSignal { get; set; }
	[Inject]
	public HairSalonDyeWaterClearSignal waterClearSignal { get; set; }
	[Inject]
	public DragGestureSignal dragGestureSignal { get; set; }
	[Inject]
	public ProcessBarFinishedSignal m_FinishedSingal { get; set; }
	#endregion
				
    #region Override
    protected override void AddListeners()
    {
        base.AddListeners();
		switchAnimation.AddListener(switchAnimationHandler);
		m_FinishedSingal.AddListener(allCompleteHanlder);	
		toNextStepSignal.AddListener(toNextHandler);
		dyeAnimationSignal.AddListener(dyeAniamtionSwitch);
		waterClearSignal.AddListener(waterClearHandler);		
		dragGestureSignal.AddListener(OnSceneDrag);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
		dragGestureSignal.RemoveListener(OnSceneDrag);
		switchAnimation.RemoveListener(switchAnimationHandler);
		m_FinishedSingal.RemoveListener(allCompleteHanlder);	
		toNextStepSignal.RemoveListener(toNextHandler);
		dyeAnimationSignal.RemoveListener(dyeAniamtionSwitch);
		waterClearSignal.RemoveListener(waterClearHandler);
    }


    //准备阶段
    protected override void Awake()
    {
        base.Awake();
        nextBtn.gameObject.SetActive(false);
        nextBtn.onClick = OnButtonClick;
        // New lists are made each time the scene wakes, so entries from an earlier visit do not
        // carry over.
        HairSalonData.Instance.curlyAnimList = new List<string>();
        HairSalonData.Instance.cutHairList = new List<string>();
        InitRenderTex();
    }
	#endregion

	#region Handler

	private void switchAnimationHandler(CCAnimationData animationD, bool autoSwitch)
	{
		TabTale.Zenmenia.GameData gameData = TabTale.Zenmenia.GameData.Instance;
		m_CharacterManager.MainCharacter.Animation.SetAutoSwithEnable(autoSwitch);
		m_CharacterManager.MainCharacter.Animation.PlayAnimation(animationD); 		
	}

	private void allCompleteHanlder()
	{
		// Only the first finish signal shows the button, plays its effects and awards the
		// achievement, because the button stays active afterwards.
		if (!nextBtn.gameObject.activeSelf)
		{
			nextBtn.gameObject.SetActive(true);
			nextBtn.PlayShowEffect();
			nextBtn.PlayPingpong();
			m_MainController.SetHairSalonAchievements(1);
		}
	}

	private void toNextHandler(HairSalonStepType stepType)
	{
		// A repeat of the current step is ignored, so setup such as the Shampoo instantiation does
		// not run twice in a row.
		if (m_CurStep == stepType)
		{
			return;
		}
		m_CurStep = stepType;
		if (stepType == HairSalonStepType.Shampoo) {
			// Shampoo creates the moving water object and the hair and water movers. Direr,
			// dyeAniamtionSwitch and waterClearHandler all rely on these fields, so Shampoo must
			// come first.
			GameObject moveDropWater = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("drop/moveDropWater", typeof(GameObject)));
			moveHairControl = HairSalonData.Instance.fakeHair.GetComponent<HairMoveAnimationControl> ();
			moveHairControl.base_str = "hair_blowhair";
			moveWaterControl = moveDropWater.GetComponentInChildren<HairMoveAnimationControl> ();
			moveHairControl.JointString ();
			moveWaterControl.JointString ();
			dropWaterControl = moveDropWater.GetComponentInChildren<HairSalonDyeWaterHideControl> ();
		} else if(stepType == HairSalonStepType.Direr) {
			moveWaterControl.gameObject.SetActive(false);
		} else if(stepType == HairSalonStepType.Curler) {
			CCAction.MoveLocalX(mCharacterTrans.gameObject, 0, 0.5f,LeanTweenType.linear);
		}
		// Every step change clears the current drag item and turns touch back on.
		CCDragButton.m_CurDrag = null;
		GameMainController.Instance.SetTouchEnable(true);
	}

	private void dyeAniamtionSwitch(int type)
	{
		// Before the Shampoo step the movers do not exist, so the signal is ignored. Type 1 starts
		// the movement, type 3 ends it, and other types do nothing.
		if (moveWaterControl == null)
		{
			return;
		}
		switch(type)
		{
		case 1:
			moveHairControl.beginStart();
			moveWaterControl.beginStart();
			break;
		case 3:
			moveHairControl.beginEnd();
			moveWaterControl.beginEnd();
			break;
		}
	}

	private void waterClearHandler(int index)
	{
		dropWaterControl.hideByIndex(index);
	}
	#endregion

    #region action

    protected override void PlayInit()
    {
        base.PlayInit();

        mCharacterTrans = m_CharacterManager.MainCharacter.transform;
		// A small x offset that PlayEnd resets to 0 and the Curler step tweens back to 0.
		mCharacterTrans.localPosition = new Vector3(0.036f, 0, 0);

        //假发
		HairSalonData.Instance.fakeHair = CCLoad.LoadGameObject("hairforsalon", m_CharacterManager.MainCharacter.Bone.Head.transform, true);
		mHairCtrl = HairSalonData.Instance.fakeHair.GetComponent<DefaultHairMatCtrl>();
		HairSalonData.Instance.hairParticle = mHairCtrl.hairPar;
		fakeHairAnim = HairSalonData.Instance.fakeHair.GetComponent<Animation>();

        //动画逻辑
		HairSalonAnimationData animD = new HairSalonAnimationData();
        mAnimCtrl = m_CharacterManager.MainCharacter.Animation;
		mAnimCtrl.SetAnimatorController("wedding_hairsalon_animator");
		mAnimCtrl.SetAnimationData(animD);
        mAnimCtrl.SetAutoSwithEnable(true);
		mAnimCtrl.SwitchAnimation();
		// Starts on the Zhaojingzi pose; HairSalonAnimationData decides the animations that
		// follow.
		mAnimCtrl.PlayAnimation(m_GameData.CA_Salon_Zhaojingzi);

		CCDressItemData hairBackData = m_CharacterManager.MainCharacter.Dress.GetDressItem(DressCategory.HairBack);

		HairSalonData.Instance.currentHairColor = m_CharacterManager.MainCharacter.Dress.HairColor;
		// The loaded hair takes the character's current hair colour with light effect 1, while the
		// real hair objects are hidden below.
		mHairCtrl.InitDefaultHaitMat (HairSalonData.Instance.currentHairColor);
		mHairCtrl.ChangeLightEffect (1);

		//根据时装数据隐藏头发
        m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Veil, false);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Crown, false);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HairBack, false);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HairFront, false);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HeadDress, false);

		HairSalonData.Instance.clearWinIncrease();
    }

	protected override void PlayStart()
	{
		base.PlayStart();
		 
		HairSalonData.Instance.finishStepList = new List<HairSalonStepType>();
		HairSalonData.Instance.completeStepList = new List<HairSalonStepType>();
	}

    protected override void PlayEnd()
    {
		// The cast makes this a float division, so 5 completed steps give about 0.714 rather than
		// 0.
		process = (float)(HairSalonData.Instance.completeStepList.Count) / 7;
		
		mCharacterTrans.localPosition = new Vector3(0, 0, 0);
		HairSalonData.Instance.completeStepList = new List<HairSalonStepType>();

		//销毁渲染
		m_MirCam.targetTexture = null;
		m_MirImage.texture = null;	
		HairSalonData.Instance.hairParticle = null;
		// Released only after the camera and image above have dropped it.
		mirRT.Release();

		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Veil, true);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.Crown, true);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HairBack, true);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HairFront, true);
		m_CharacterManager.MainCharacter.Dress.SetObjectEnable(DressCategory.HeadDress, true);
		HairSalonData.Instance.canDrag = false;  
        //销毁
        if (HairSalonData.Instance.fakeHair != null)
        {
			// The real hair is recoloured only when the loaded hair existed, using the colour
			// stored in HairSalonData during the scene.
			Destroy(HairSalonData.Instance.fakeHair);

			GameObject hairFront = m_CharacterManager.MainCharacter.Dress.GetDressObject(DressCategory.HairFront);
			GameObject hairBack = m_CharacterManager.MainCharacter.Dress.GetDressObject(DressCategory.HairBack);

			HairSalonData.Instance.ChangeHairColor(hairFront, HairSalonData.Instance.currentHairColor);
			HairSalonData.Instance.ChangeHairColor(hairBack, HairSalonData.Instance.currentHairColor);
        }
		if (HairSalonData.Instance.oil != null)
        {
			Destroy(HairSalonData.Instance.oil);
        }
		GC.Collect ();
        // Base cleanup runs last, after the scene objects are restored.
        base.PlayEnd();
    }
	#endregion

	#region Touch
	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		if (button.ButtonID == GameButtonID.Scene_Next) {
			CCFlurry.Count ("Main_Scene_Unlocked_Enter", new object[]{ "Source_Scene", GameSceneID.HairSalon.GetFlurrySceneName () });
			GameMainController.EnterScene(GameSceneID.PartyEntrance);
			CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
		}
	}

		//拖动场景
	private void OnSceneDrag(DragGesture pDragGesture)
	{
		if (!m_GameData.canRotate)
		{
			return;
		}

		if (!HairSalonData.Instance.canDrag)
		{
			return;
		}

		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// Two things are decided once, at drag start: whether the touch hit the UI collider,
			// and whether the first movement is mostly horizontal. For example, a delta of (5, 2)
			// rotates the character and (1, 4) does not.
			isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);
			m_IsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
			if (m_IsDragRotating)
			{
				CCAction.Stop(m_CharacterManager.MainCharacter.gameObject);
			}
			if (!isUGUITouched)
			{
				// Camera actions are stopped for any drag that does not start on the UI.
				CCAction.Stop(UnityEngine.Camera.main.gameObject);
			}
			break;
		case ContinuousGesturePhase.Updated:
			{
				if (!isUGUITouched && m_IsDragRotating)
				{
					m_CharacterManager.MainCharacter.transform.Rotate(0, -pDragGesture.DeltaMove.x * 0.3f, 0);
				}
				break;
			}
		case ContinuousGesturePhase.Ended:
			// Only the UI flag is reset; m_IsDragRotating is set again at the next start.
			isUGUITouched = false;
			break;
		}
	}
	#endregion
		
	private void InitRenderTex()
	{
		// 768 by 768 pixels with a 24-bit depth buffer; PlayEnd releases it.
		mirRT = new RenderTexture(768, 768,24,RenderTextureFormat.ARGB32);
		mirRT.Create ();

		m_MirCam.targetTexture = mirRT;
		m_MirImage.texture = mirRT;
	}
}
