/*
 * Runs a dress-up scene for either the boy or the girl, chosen by the serialized m_SceneType, and
 * turns gesture and dress signals into character rotation, camera moves and reaction animations.
 * Start calls InitGuide and then InitCharacter, which places the character and the camera and sets
 * the camera positions and Y limits that the pinch and drag clamping later read. Dress changes and
 * category clicks set m_CurCategory, which GetNearPos uses to pick the near end of the pinch path.
 * When the progress bar finishes, the next button appears. PlayEnd stores the dress score, and the
 * next button picks the following scene from the scene type, the guide state and a star and
 * purchase check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;


public class DressSceneManager : CCSceneBase
{
	//=========serialized==========
	[SerializeField]
	private DressType m_SceneType;
	
	
	Transform m_MainCamera;
	
	/// <summary>
	/// Default camera spots. For the Boy scene, InitCharacter overwrites the far, near, shoes and
	/// tie positions, while the Bottom and Acessory spots keep these values in both scenes.
	/// </summary>
	private Vector3 m_CameraFarPos = new Vector3(0.22f,1.07f,-0.08f);
	private Vector3 m_CameraNearPos = new Vector3(0.51f,1.09048f,-1.67f);
	private Vector3 m_Camera_Pos_Shoes = new Vector3(0.51f,0.194f,-1.553f);
	private Vector3 m_Camera_Pos_Acessory = new Vector3(0.51f,1.09048f,-1.67f);
	private Vector3 m_Camera_Pos_Bottom = new Vector3(0.43f,1.025f,-1.08f);
	private Vector3 m_Camera_Pos_Tie = new Vector3(0.45f,1.55f,-1.12f);

	/// <summary>
	/// Points from the current near spot to the far spot. Pinch moves the camera along it, and
	/// ResetCameraDir recomputes it whenever the category changes.
	/// </summary>
	Vector3 m_CameraMoveDir;
	/// <summary>
	/// Captured once in InitCharacter right after the camera is put at the far spot. It is the
	/// restore target for categories without their own camera spot, and pinch turns the camera's
	/// pitch back to the stored X angle.
	/// </summary>
	Vector3 m_CameraOriginPos;
	Vector3 m_CameraOriginAngles;
	/// <summary>
	/// Vertical span used by CheckCameraPosY. The Boy scene overrides it to 0.4–1.16.
	/// </summary>
	private float Drag_Max_Y = 1.09048f;
	private float Drag_Min_Y = 0.300f;
	
	/// <summary>
	/// If a drag or pinch starts over this collider, as seen by the UI camera, the camera and
	/// character ignore that whole gesture until it ends.
	/// </summary>
	[SerializeField]
	private Collider m_UICollider;
	
	
	[SerializeField]
	private GameObject m_HomeButton;
	[SerializeField]
	private GameProcessBarManager m_ProgressBar;
	

	
	[SerializeField]
	private SceneNextButton m_NextSceneButton;
	
	private GameObject m_GuideRotate;
	private DressCategory m_CurCategory;
	
	private DressUIControl m_DressUIControl;
	
	
	private CCCharacterControl m_CharacterControl;
	
	bool m_InFirstGuide;
	bool isInGuide;
	/// <summary>
	/// Set only by InitGuide when the dress-up guide is enabled, otherwise it stays null. PlayEnd,
	/// OnProcessFinished and OnButtonClick compare it to decide guide analytics, guide completion
	/// and the next scene.
	/// </summary>
	string m_GuideKey;

	[Inject]
	public DragGestureSignal dragGestureSignal { get; set; }
	[Inject]
	public PinchGestureSignal pinchGestureSignal{ get; set; }
	[Inject]
	public DressSceneChangeDress dressChange { get; set; }
	[Inject]
	public DressSceneCategoryBtnClick dressCategoryClick {get; set;}
	[Inject]
	public ProcessBarFinishedSignal m_ProcessFinishedSignal {get; set;}

	/// <summary>
	/// Each listener added here has a matching removal in RemoveListeners, so both lists must
	/// change together.
	/// </summary>
	protected override void AddListeners()
	{
		base.AddListeners();
		dragGestureSignal.AddListener(OnSceneDrag);
		pinchGestureSignal.AddListener(OnScenePinch);
		dressChange.AddListener(OnDressChange);
		dressCategoryClick.AddListener(OnCategoryBtnClick);
		m_ProcessFinishedSignal.AddListener(OnProcessFinished);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		dragGestureSignal.RemoveListener(OnSceneDrag);
		pinchGestureSignal.RemoveListener(OnScenePinch);
        dressChange.RemoveListener(OnDressChange);
		dressCategoryClick.RemoveListener(OnCategoryBtnClick);
		m_ProcessFinishedSignal.RemoveListener(OnProcessFinished);
	}
	
	public override void OnLoadingFinished()
	{
		base.OnLoadingFinished();
	
		if(m_InFirstGuide)
		{
			StartCoroutine(ShowFirstHandGuide());
		}
	}
	
	/// <summary>
	/// In guide mode the home and next buttons are hidden. The next button comes back only in
	/// OnProcessFinished.
	/// </summary>
	private void InitGuide()
	{
		isInGuide = false;
		if(m_Record.GetGuideEnable("firstguide_map_dressup") == true)
		{
			m_GuideKey = "firstguide_map_dressup";
			m_HomeButton.gameObject.SetActive(false);
			isInGuide = true;
			m_NextSceneButton.Hide();
		}
	}


	/// <summary>
	/// The Boy branch hides the main character and loads a separate boy, while the Girl branch
	/// reuses the main character. Both store the starting Euler angles that
	/// ResetCameraAndCharaceter tweens back to. Any camera overrides must happen before
	/// m_CameraMoveDir is computed at the end.
	/// </summary>
	protected void InitCharacter()
	{
		if(m_SceneType == DressType.Boy)
		{
			m_CharacterManager.MainCharacter.gameObject.SetActive(false);
			m_CharacterControl = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, null);
			m_CharacterControl.InitShadow();
			m_CharacterControl.Shadow.OffsetY = -0.13f;
			
			mAnimCtrl = m_CharacterControl.Animation;
			mAnimCtrl.SetAnimatorController("boy_dress_animator");
			
			mAnimCtrl = m_CharacterControl.Animation;
			mAnimCtrl.SetAnimationData(new DressGroomAnimationData());
			mAnimCtrl.SetAutoSwithEnable(true);
			mAnimCtrl.SwitchAnimation();
			
			m_CharacterControl.transform.position = new Vector3(0.69f,-0.11f, -2.408f);
			m_CharacterControl.transform.localEulerAngles = new Vector3(-5.93f,-7.401f, 2.9f);
			
            // modifield for fixing the shadow on the ground
	        m_CharacterControl.Shadow.SetScale(new Vector3(10f, 1f, 8f));
			groomOriEular = new Vector3(-5.93f,-7.401f,2.9f);
			m_CameraFarPos = new Vector3(0.28f,1.12f, 0.3f);
			m_CameraNearPos = new Vector3(0.5f,1.16f,-1.33f);
			m_Camera_Pos_Shoes = new Vector3(0.5f,0.4f,-1.33f);
			m_Camera_Pos_Tie = new Vector3(0.5f,1.16f,-1.33f);
			
			Drag_Min_Y = 0.4f;
			Drag_Max_Y = 1.16f;
		}
		else
		{
			aniData = new DressBrideAnimationData();
			m_CharacterControl = m_CharacterManager.MainCharacter;
			mAnimCtrl = m_CharacterControl.Animation;
			mAnimCtrl.SetAnimatorController("girl_dress_animator");
			
			mAnimCtrl.SetAnimationData(aniData);
			mAnimCtrl.SetAutoSwithEnable(true);
			mAnimCtrl.SwitchAnimation();
			
			m_CharacterControl.transform.position = new Vector3(0.69f,-0.15f, -2.65f);
			m_CharacterControl.transform.localEulerAngles = new Vector3(0,-7.73794f , 1.7f);
			
			brideOriEular = new Vector3(0,-7.73794f, 1.7f);
			m_CharacterManager.MainCharacter.Shadow.OffsetY = -0.16f;
			m_CharacterControl.Shadow.SetScale(new Vector3(9f,1f,9f));

            // Counted only while the first flow is unfinished.
            if(!CCBehavior.FirstFlowFinished){
                CCFlurry.Count("First_Time_Flow_Reached_GirlDressup");
            }
		}
		m_CharacterManager.TargetCharacter = m_CharacterControl;
		
		
		m_MainCamera = Camera.main.transform;
		// The camera starts at the far spot, so m_CameraOriginPos equals m_CameraFarPos. For the
		// girl, m_CameraMoveDir = (0.22,1.07,-0.08) − (0.51,1.09048,-1.67) =
		// (-0.29,-0.02048,1.59).
		Camera.main.transform.position = m_CameraFarPos;
		Camera.main.transform.localEulerAngles = new Vector3(12.26593f,180,0);
		m_MainCamera = Camera.main.transform;
		
		m_CameraMoveDir = m_CameraFarPos- m_CameraNearPos;
		m_CameraOriginPos = m_MainCamera.position;
		m_CameraOriginAngles = m_MainCamera.eulerAngles;
		
	}
	
	void OnProcessFinish()
	{
	}
	
	
	/// <summary>
	/// InitCharacter must run before DressUIControl.SetCharacter, because it sets
	/// m_CharacterControl.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		InitGuide();
		InitCharacter();
		m_DressUIControl = GetComponentInChildren<DressUIControl>();
		m_DressUIControl.SetCharacter(m_CharacterControl);
		m_DressUIControl.InitCategory(m_SceneType);
		
		// A hint arrow near the feet. It is destroyed on the first horizontal drag.
		m_GuideRotate = CCLoad.LoadGameObject("character_rotate_arrow",transform,true);
		
		if(m_SceneType == DressType.Boy)
		{
			m_SceneID = GameSceneID.Dress_Boy;
			m_GuideRotate.transform.position = new Vector3(0.627f,-0.114f,-2.451f);
			m_GuideRotate.transform.localEulerAngles = new Vector3(-87,-90,0);
		}
		else if(m_SceneType == DressType.Girl)
		{
			m_SceneID = GameSceneID.Dress_Girl;
			m_GuideRotate.transform.position = new Vector3(0.674f,-0.168f,-2.708f);
		}
	}
	
	/// <summary>
	/// The shadow offset is reset on the main character in both scenes. Guide analytics report 100
	/// once the bar has finished, and otherwise the bar's current value.
	/// </summary>
	protected override void PlayEnd()
	{
		base.PlayEnd();
		if(m_GuideRotate != null)
		{
			m_GuideRotate.SetActive(false);
		}
		m_CharacterManager.MainCharacter.Shadow.OffsetY = 0.002f;
		
		mAnimCtrl.SetCrossEnable(false);
		
		if(m_SceneType == DressType.Girl)
			PartyData.Instance.SetCategoryScore(PartyScoreCategory.GirlStyle, m_DressUIControl.GetDressScore());
		else
			PartyData.Instance.SetCategoryScore(PartyScoreCategory.BoyStyle, m_DressUIControl.GetDressScore());

		if(m_GuideKey == "firstguide_map_dressup"){
			if(m_ProcessFinished){
				CCFlurry.Count("FirstTimeFlow_4_DU_Progress", "Progress", (100) );
			}else{
				CCFlurry.Count("FirstTimeFlow_4_DU_Progress", "Progress", m_ProgressBar.StatusValue );
			}
				
		}
	}

	
	void OnSceneTap(TapGesture pTapGesture)
	{
		if(GameMainController.SceneStaus != SceneStatus.Play)
		{
			return;
		}
		if(m_MainController.IsUITouched)
		{
			return;
		}
		if(m_CharacterControl.PlayTouch())
		{
			return;
		}
	}
	
	bool isUGUITouched = false;
	
	/// <summary>
	/// The drag's role is fixed once at Started. If horizontal movement is larger, the character
	/// rotates, so DeltaMove (5,3) rotates. Otherwise, ties included, the camera moves vertically.
	/// Running tweens are stopped so they don't fight the drag.
	/// </summary>
	void OnSceneDrag(DragGesture pDragGesture)
	{
		if(!m_GameData.canRotate)
		{
			return;
		}
		switch( pDragGesture.Phase )
		{
		case ContinuousGesturePhase.Started:
			isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera,m_UICollider);
			
			m_IsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
			
			if(m_IsDragRotating)
			{
				// The character tween is stopped even when the drag starts over the UI collider,
				// while the camera tween is stopped only when it doesn't.
				CCAction.Stop(m_CharacterControl.gameObject);
			}
			
			if(!isUGUITouched)
			{
				CCAction.Stop(Camera.main.gameObject);
			}

			break;
		case ContinuousGesturePhase.Updated:
			
			if(!isUGUITouched)
			{
				if(m_IsDragRotating)
				{
					
					if(m_GuideRotate != null)
					{
						// Destroying leaves a Unity-null reference, so later drags skip this.
						Destroy(m_GuideRotate);
					}
					
					// The yaw changes by −0.3 degrees per unit of horizontal movement. For
					// example, DeltaMove.x = 10 gives −3°.
					m_CharacterControl.transform.Rotate(0,-pDragGesture.DeltaMove.x * 0.3f,0);
				}
				else
				{
					DragCamera(pDragGesture.DeltaMove.y);
				}
			}
			break;
		case ContinuousGesturePhase.Ended:
			
			// m_IsDragRotating is kept until the next Started resets it.
			isUGUITouched = false;
			
			break;
		}

		
	}

	bool m_IsDragRotating;
	
	bool one;
	/// <summary>
	/// Shares isUGUITouched with drag. On each update, the camera's pitch is tweened back to the
	/// origin X angle if it differs. The camera then steps along m_CameraMoveDir by
	/// Delta·deltaTime·0.15. A positive Delta subtracts the far-minus-near vector and moves toward
	/// the near spot. Each axis is clamped inside the box between the near and far spots, and then
	/// Y is clamped again by CheckCameraPosY.
	/// </summary>
	void OnScenePinch(PinchGesture pPinchGesture)
	{
		switch( pPinchGesture.Phase )
		{
		case ContinuousGesturePhase.Started:
            
			isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera,m_UICollider);

			if(!isUGUITouched)
			{
				CCAction.Stop(Camera.main.gameObject);
			}
			break;
		case ContinuousGesturePhase.Updated:


			if(!isUGUITouched)
			{
				float x_offset = Mathf.Abs(Camera.main.transform.eulerAngles.x - m_CameraOriginAngles.x);
				if(x_offset > 0)
				{
					CCAction.RotateToX(Camera.main.gameObject,  m_CameraOriginAngles.x , 0.2f , LeanTweenType.linear );
				}
				
				Vector3 position_near = GetNearPos();
				
				Vector3 pos = m_MainCamera.transform.localPosition;
				
				pos = pos - m_CameraMoveDir * pPinchGesture.Delta * Time.deltaTime * 0.15f;
				
				
				pos.x = CheckValue(pos.x,position_near.x, m_CameraFarPos.x);
				
				pos.y = CheckValue(pos.y,position_near.y, m_CameraFarPos.y);
				
				pos.z = CheckValue(pos.z,position_near.z, m_CameraFarPos.z);
				
				m_MainCamera.position = pos;
				
				CheckCameraPosY();
			}
			break;
		case ContinuousGesturePhase.Ended:
			
			isUGUITouched = false;
			one = true;
			
			break;
		}
		
	}
	
	/// <summary>
	/// Clamps to the range between x and y whatever their order. For example, value −2 with bounds
	/// (−1.67, −0.08) gives −1.67.
	/// </summary>
	float CheckValue(float value , float x , float y)
	{
		float value_min_num;
		float value_max_num;
		
		if(x>y)
		{
			value_min_num = y;
			value_max_num = x;
		}
		else
		{
			value_min_num = x;
			value_max_num = y;
		}
		
		
		
		value = Mathf.Clamp(value,value_min_num,value_max_num);
		return value;
	}

	
	/// <summary>
	/// Both handlers return early unless the character matches, so only one acts. Each one ends by
	/// refocusing the camera for the category.
	/// </summary>
	private void OnDressChange(DressCategory type)
	{
		OnBrideChangeDress(type);
		OnBridegroomChangeDress(type);
	}

	private void OnBrideChangeDress(DressCategory type)
	{
		if(m_CharacterControl.CharacterID != GameCharacterID.Girl)
		{
			return;
		}
		List<CCAnimationData> datalist = new List<CCAnimationData>{GameData.Instance.CA_Dress_Satisfy, GameData.Instance.CA_Dress_UnSatisfy};
		float num = Random.value;
		// The reaction plays only when the current animation's name contains "sta" or "du_p".
		// Otherwise no reaction plays, but the camera still refocuses.
		if(m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("sta") || 
	  	   m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("du_p"))
		{
			switch (type) 
			{
				case DressCategory.Dress:
				case (DressCategory.Top):
					// Half the time the category's own animation plays. Otherwise
					// Random.Range(0,2), whose upper bound is exclusive, picks index 0 or 1:
					// satisfy or unsatisfy.
					if(num > 0.5f)
					{
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Top);
					}
					else{
						m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
						}
					break;
				// Shoes always play the pose, with no random choice. Categories not listed here
				// play nothing.
				case (DressCategory.Shoes):
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Pose_01);
					break;
				case(DressCategory.Bottom):
					if(num > 0.5f)
					{
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Bottom);
					}
					else{
						m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
						}
					break;
				case(DressCategory.Necklace):
				case (DressCategory.Earrings):
				case (DressCategory.Acessory):
					if(num > 0.5f)
					{
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_Dress_Jewelry);
					}
					else{
						m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
						}
					break;
			}
		}
		
		
		OnCategoryBtnClick(type);
	}
	
	private void OnBridegroomChangeDress(DressCategory type)
	{
		if(m_CharacterControl.CharacterID != GameCharacterID.Boy)
		{
			return;
		}
		List<CCAnimationData> datalist = new List<CCAnimationData>{GameData.Instance.CA_DressBoy_Satisfy, GameData.Instance.CA_DressBoy_UnSatisfy};
		float num = UnityEngine.Random.value; 
		if(m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("sta") || 
	  	   m_CharacterControl.Animation.CurrAnimData.AnimName.Contains("du_p"))
		{
			switch (type) 
			{
				// Suit, Hair and Tie all use the same top animation for the boy.
				case DressCategory.Suit:
				case (DressCategory.Hair):
					if(num > 0.5f)
					{
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Top);
					}
					else{
						m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
						}
					break;
				case(DressCategory.Tie):
					if(num > 0.5f)
					{
						m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Top);
					}
					else{
						m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
						}
					break;
				case(DressCategory.Shoes):
						if(num>0.5f)
						{
							m_CharacterControl.Animation.PlayAnimation(GameData.Instance.CA_DressBoy_Shoe);
						}
						else{
							m_CharacterControl.Animation.PlayAnimation(datalist[UnityEngine.Random.Range(0,2)]);
							}
					break;
			}
		}
		
		OnCategoryBtnClick(type);
	}	

	private void OnCategoryBtnClick(DressCategory type)
	{
		ResetCameraAndCharaceter(type);
	}
	
	Vector3 groomOriEular;
	Vector3 brideOriEular;
	/// <summary>
	/// m_CurCategory is set first so that ResetCameraDir and GetNearPos see the new category. The
	/// character tweens back to its stored angles over 0.8s. The camera goes to the shoes,
	/// accessory or tie spot, and any other category, Bottom included, returns to the origin
	/// position and angles.
	/// </summary>
	private void ResetCameraAndCharaceter(DressCategory type)
	{
		m_CurCategory = type;
		
		
		ResetCameraDir();
		
		Vector3 pos = m_MainCamera.position;
		pos.y = m_CharacterControl.transform.position.y;
		
		Quaternion newRotating= Quaternion.LookRotation(pos - m_CharacterControl.transform.position);

		if(m_CharacterControl.CharacterID == GameCharacterID.Boy)
		{
			CCAction.RotateTo(m_CharacterControl.gameObject , groomOriEular , 0.8f , LeanTweenType.easeInOutQuad);
		}
		
		if(m_CharacterControl.CharacterID == GameCharacterID.Girl)
		{
			CCAction.RotateTo(m_CharacterControl.gameObject , brideOriEular , 0.8f , LeanTweenType.easeInOutQuad);
		}

		if(type == DressCategory.Shoes)
		{
			CCAction.Move(Camera.main.gameObject , m_Camera_Pos_Shoes , 0.8f , LeanTweenType.easeInOutQuad);
			
			// Only the girl's camera pitches down to 9.03° for shoes. The boy's camera keeps its
			// current angle.
			if(m_CharacterControl.CharacterID == GameCharacterID.Girl)
				CCAction.RotateTo(Camera.main.gameObject , new Vector3(9.030001f,180,0) , 0.8f , LeanTweenType.easeInOutQuad);
		}
		else if(type == DressCategory.Acessory || type== DressCategory.Earrings || type == DressCategory.Necklace)
		{
			CCAction.Move(Camera.main.gameObject , m_Camera_Pos_Acessory , 0.8f , LeanTweenType.easeInOutQuad);
		}
		else if(type == DressCategory.Tie || type == DressCategory.Hair)
		{
			CCAction.Move(Camera.main.gameObject , m_Camera_Pos_Tie , 0.8f , LeanTweenType.easeInOutQuad);
		}
		else
		{
			CCAction.Move(Camera.main.gameObject , m_CameraOriginPos , 0.8f , LeanTweenType.easeInOutQuad);
			CCAction.RotateTo(Camera.main.gameObject , m_CameraOriginAngles , 0.8f , LeanTweenType.easeInOutQuad);
		}
	}
	
	
	
	
	void ResetCameraDir()
	{
		m_CameraMoveDir = m_CameraFarPos - GetNearPos();
	}																																		
	
	/// <summary>
	/// Only Shoes and Bottom have their own near spots. Every other category uses m_CameraNearPos.
	/// </summary>
	Vector3 GetNearPos()
	{
		if(m_CurCategory == DressCategory.Shoes)
		{
			return m_Camera_Pos_Shoes;
		}
		else if(m_CurCategory == DressCategory.Bottom)
		{
			return m_Camera_Pos_Bottom;
		}
		else
		{
			return m_CameraNearPos;
		}
	}
	
	/// <summary>
	/// Y drops by DeltaY·deltaTime·0.08, so dragging up lowers the camera. CheckCameraPosY then
	/// clamps the result.
	/// </summary>
	private void DragCamera(float DeltaY)
	{
		float pos_y = m_MainCamera.transform.position.y;
		
		pos_y -= DeltaY * Time.deltaTime * 0.08f;
		
		CCPosition.Set_Y(m_MainCamera.transform,pos_y);
		
		CheckCameraPosY();
	}
	
	/// <summary>
	/// move_scale is how far the camera has moved from the far Z toward m_CameraNearPos Z: 0 at the
	/// far spot and 1 at the near spot. For example, with the girl at z −0.875: scale 0.5, far_y =
	/// 1.09048 − 0.5·0.02048 = 1.08024, near_y = 1.08024 − 0.5·0.79048 = 0.685. At the far spot
	/// both limits equal 1.07, which locks Y.
	/// </summary>
	private void CheckCameraPosY()
	{
		float move_scale = (m_CameraFarPos.z - m_MainCamera.transform.position.z) / (m_CameraFarPos.z - m_CameraNearPos.z);
		
		float pos_y = m_MainCamera.transform.position.y;
		
		float dir_y = Drag_Max_Y - Drag_Min_Y;
		
		float far_y = Drag_Max_Y - (1-move_scale)*(Drag_Max_Y - m_CameraFarPos.y);
		
		float near_y = far_y - dir_y * move_scale;
		
		pos_y = Mathf.Clamp(pos_y,near_y,far_y);
		
		CCPosition.Set_Y(m_MainCamera.transform,pos_y);
	}
	
	/// <summary>
	/// Girl: in guide mode it goes to Map. If CurStar exactly equals NeedStarCount and the full
	/// version isn't purchased, it goes to PartyEntrance. Otherwise it goes to MakeUp. Boy: the
	/// same star check leads to PartyEntrance, and otherwise to Spa.
	/// </summary>
	protected override void OnButtonClick (CCButton button)
	{
		base.OnButtonClick (button);
		
		if(button.ButtonID == GameButtonID.Scene_Next)
		{
			if(this.m_SceneType == DressType.Girl)
			{
                if(m_GuideKey == "firstguide_map_dressup")
                {
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click,  GameSceneID.Map);
                    GameMainController.EnterScene(GameSceneID.Map);
                }
                else if(StarData.Instance.CurStar == StarData.Instance.NeedStarCount && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
                {
                    CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.Dress_Girl));
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                    GameMainController.EnterScene(GameSceneID.PartyEntrance);
                }
                else
                {
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.MakeUp);
                    GameMainController.EnterScene(GameSceneID.MakeUp);
                }
			}
			if(m_SceneType == DressType.Boy)
			{
			   if(StarData.Instance.CurStar == StarData.Instance.NeedStarCount && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
                {
                    CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.Dress_Boy));
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                    GameMainController.EnterScene(GameSceneID.PartyEntrance);
                }else{
                    CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click,  GameSceneID.Spa);
                    GameMainController.EnterScene(GameSceneID.Spa);
                }
			}
		}
	}
	/// <summary>
	/// After a 120-second wait, this loops without end: the hand hint is hidden for 5s, then
	/// pointed at the next button for 3s. It stops only when the coroutine is stopped or the object
	/// is destroyed.
	/// </summary>
	private IEnumerator ShowFirstHandGuide()
	{
		GameMainController.Guide.Hide();
		yield return new WaitForSeconds(120f);
		
		while(true)
		{
			GameMainController.Guide.Hide();
			yield return new WaitForSeconds(5f);
			GameMainController.Guide.ShowHandClick(m_NextSceneButton.transform.position);
			yield return new WaitForSeconds(3f);
		}
	}
	
	DressBrideAnimationData aniData;
	CCCharacterAnimation mAnimCtrl;
	
	
	bool m_ProcessFinished;
	/// <summary>
	/// This shows the next button even if InitGuide hid it. The flag feeds PlayEnd's progress
	/// analytics, and the guide is marked finished here.
	/// </summary>
	void OnProcessFinished()
	{
		m_NextSceneButton.Show();
		m_NextSceneButton.PlayShowEffect();
		m_ProcessFinished = true;
		if(m_GuideKey == "firstguide_map_dressup")
		{
			GameMainController.Record.SetGuideFinished("firstguide_map_dressup");
		}
	}
	
	/// <summary>
	/// The guide flag is read live on each press. While the guide is enabled this returns true
	/// without calling the base handler, and once OnProcessFinished marks it finished, the base
	/// handler takes over.
	/// </summary>
	protected override bool OnBackButtonPress()
	{
		if(m_Record.GetGuideEnable("firstguide_map_dressup") == true)
		{
			return true;
		}
		else
		{
			return base.OnBackButtonPress();
		}
	}
}
