/*
 * Plays back a recorded dance show in an isolated copy of the stage and then restores the normal
 * view. A playFullVideoDataSgnal dispatch reaches InitVideoData, which builds a fresh root holding
 * the camera rig, stage models, crew and lead characters from the RecordVideoData.
 * ShowVideoPopupCoro then shows a two-second transition, after which StartPlayDance steps the
 * characters' animators through each move, StartPlayDanceEffect spawns timed stage effects and
 * StartPlayCameraAnim makes the camera follow an animated rig. Shared flags (animIsPlaying,
 * isCameraAnimPlaying, isProcessDance, gameData.isPlayingRecord) end those loops. CloseVideoPopup,
 * reached from the back button or at the end of the dance, runs StopVideoAndBack once to stop the
 * loops, destroy the root and restore the hidden UI, music and time scale.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;
using LitJson;
using TabTale;

/// <summary>
/// 小品视频管理
/// </summary>
public class ShowMyRecordVideoManager : GameView, TabTale.IBackButtonListener
{
		public GameObject hideTargetParent;//玩家视频时隐藏的节点
		public GameObject transitionParent;//过渡效果节点
		public GameObject videoUIPanel;//视频界面功能上的UI，用于观看时的摄像等按键操作
		public GameObject grayBg;//视频背景

		[SerializeField] private CCButton backButton;//关闭视频按钮
		[SerializeField] private CCButton pauseButton;//暂停视频按钮
		[SerializeField] private Sprite[] pauseButtonSprite;//暂停视频按钮的2种状态
		private bool paused;
		private bool closeVideo = false;//是否关闭视频
		private bool haveVote = false;//是否已经评分过
		private float voteFinishedTime = 0;//记录评分的时间(放到其他时间不进行评分，将不再弹出)
		private int voteStars = 0;//评分的结果(评分到3星要发邮件)
		private GameObject	environmentParent;//环境父节点，用于移走显示出之前的view
		private bool initVideoData = false;//是否已经初始化数据
		private RecordVideoData	recordVideoData;//录音数据
		/// <summary>
		/// 视频摄像机
		/// </summary>
		private Camera	mainCamera;//主摄像机
		private GameObject cameraAnimParent;//摄像机动画本体
		/// <summary>
		/// 视频角色
		/// </summary>
		private List<CCCharacterControl> CrewCharacterControl;//角色数据集合
		private CCCharacterControl mainGirlCharacter;
		private CCCharacterControl mainBoyCharacter;
		/// <summary>
		/// 视频场景
		/// </summary>
		private GameObject curCurtainParent;//当前窗帘特效父节点
		private GameObject curMusicParent;//当前的音效父节点

		/// <summary>
		/// True only while StartPlayDance is stepping through moves; PauseAnimBgMusic does nothing
		/// outside that window.
		/// </summary>
		private bool isProcessDance;//是否正在跳舞

		/// <summary>
		/// Set by InitSceneModels to the last scene model whose name contains "dance_light".
		/// </summary>
		private GameObject curSceneLight;//当前的场灯光

		// 动作数据

		private List<int> animIndexList;
		// 道具数据
		private List<RecordEffectData> effectDataList;//道具数据集合
		private Transform roseParticle;//玫瑰粒子
		//人物的化妆数据，用于显示特效
		private bool hasAddMakeupData;
		// 播放小品的协程
		private Coroutine playDanceCoro;
		// 给灯光特效用的参数
		private bool animIsPlaying = false;
		// 摄像机动画是否播放
		private bool isCameraAnimPlaying = false;
		// 临时计算时间参数
		private int timeRecord = 0;

		// 用于记录应该添加但尚未添加的设施
		private Dictionary<string, GameObject> showEffectDic;

		[Inject]
		public TabTale.SoundManager soundManager{get;set;}
		[Inject]public TabTale.IBackButtonService backButtonService { get; set; }
		[Inject]public TabTale.Zenmenia.GameData mGameData { get; set; }
	
		/// <summary>
		/// 公共Player数据
		/// </summary>
		public PartyData gameData
		{
				// Reads the PartyData singleton on each access; it is separate from the injected
				// mGameData.
				get
				{
						return PartyData.Instance;
				}
		}
		/// <summary>
		/// 判断该界面是否处在播放视频的状态
		/// </summary>
		/// <value><c>true</c> if is playing video; otherwise, <c>false</c>.</value>
		private bool isPlayingVideo = false;
		/// <summary>
		/// 投票是否可用
		/// </summary>
		private bool votingFinished = true;
		
		/// <summary>
		/// Subscribes InitVideoData to playFullVideoDataSgnal, which
		/// ShowRecordVideoItemView.PlayTargetVideo dispatches, and registers for back button
		/// presses; the transition and video UI start hidden by zero scale rather than by
		/// deactivation.
		/// </summary>
		protected override void OnRegister()
		{
				base.OnRegister();
				// 观看视频
				gameData.playFullVideoDataSgnal.AddListener(InitVideoData);

				SubscribeToBackButtonEvent();
				// 默认情况下的技能相关节点的缩放
				if(transitionParent !=  null)
				{
						this.transitionParent.transform.localScale = Vector3.zero;
				}
				// 默认情况下评分，摄像机等按钮组隐藏
				if(videoUIPanel != null)
				{
						this.videoUIPanel.transform.localScale = Vector3.zero;
				}
				// Going through the isPause setter also resets the pause button to its unpaused
				// sprite.
				isPause = false;

				// Assigning onClick replaces any handler set earlier rather than adding to it.
				this.backButton.onClick = OnBackButtonClick;
				this.pauseButton.onClick = OnPauseButtonClick;

				// Created once here; StartPlayDanceEffect clears it at the start of each run.
				showEffectDic = new Dictionary<string, GameObject>();
		}

		/// <summary>
		/// Reverses the subscriptions made in OnRegister before releasing resources.
		/// </summary>
		protected override void OnUnRegister()
		{
				hideTargetParent = null;
				transitionParent = null;
				grayBg = null;
				showEffectDic.Clear();

				UnSubscribeFromBackButtonEvent();
				gameData.playFullVideoDataSgnal.RemoveListener(InitVideoData);


				//释放资源
				Resources.UnloadUnusedAssets();
				// Unloading unused assets and forcing a collection frees memory no longer
				// referenced once playback objects are gone.
				GC.Collect();
				base.OnUnRegister();
		}

		/// <summary>
		/// Both closeVideo and closeVideoCoroutine keep StopVideoAndBack from starting twice, for
		/// example when the back button is pressed during the wait at the end of StartPlayDance;
		/// StopVideoAndBack resets closeVideo and clears closeVideoCoroutine when it finishes.
		/// </summary>
		public void CloseVideoPopup()
		{
				if(!closeVideo)
				{
						closeVideo = true;
						if(closeVideoCoroutine == null)
						{
								closeVideoCoroutine = StartCoroutine(StopVideoAndBack());
						}
				}
		}
	
		/// <summary>
		/// Entry point for playback. gameData.isPlayingRecord stays true until StopVideoAndBack
		/// clears it, so a second dispatch during playback is ignored. The Init calls run in this
		/// order because InitSceneModels sets curSceneLight and curMusicParent, which SetColorGray
		/// (inside InitCharacterData) and PlayAnimBgMusic later read.
		/// </summary>
		private void InitVideoData(RecordVideoData data)
		{
				if(gameData.isPlayingRecord)
					return;

				//播放排场，不用暂停游戏了
				isPause = false;
				
				// Paired with the false dispatch in StopVideoAndBack.
				gameData.processRecordVideoSignal.Dispatch(true);

				gameData.isPlayingRecord = true;
				// 请调音乐
				soundManager.PauseSoundLayer (TabTale.SoundLayer.Music);

				this.recordVideoData = data;

				if(hideTargetParent != null)
				{
						// Hidden for the length of playback and reactivated in StopVideoAndBack.
						this.hideTargetParent.SetActive(false);
				}
				if(grayBg != null)
				{
						grayBg.transform.localScale = Vector3.zero;
				}
		
				// 初始化主节点
				environmentParent = new GameObject("environmentParent_New");
				// A fresh root each time; destroying it in StopVideoAndBack removes everything
				// playback created.
				environmentParent.transform.position = Vector3.zero;
				environmentParent.transform.rotation = Quaternion.identity;
				// Everything is built with the root at the origin, so children keep their offsets
				// when the root is later moved to x = 1000: a crew root placed at (2, 0, 1) ends
				// up at (1002, 0, 1), and the camera rig shifts the same way, away from the
				// regular scene.
				environmentParent.transform.localScale = Vector3.one;
		
				// 初始化摄像机（按钮没办法获取到玩家自己创建的摄像机）
				this.InitCameraData();
				// 初始化场景模型
				this.InitSceneModels();
				// 初始化动作集合
				this.InitAnimData();
				// 初始化舞台特效
				this.InitDanceEffectData();
				// 初始化角色数据
				this.InitCharacterData();
		
				//用来隔离下播放的角色
				environmentParent.transform.position = Vector3.right * 1000;

				// 初始化界面信息
				haveVote = false;
				StartCoroutine(ShowVideoPopupCoro());
		}
		
		/// <summary>
		/// Loads the playback camera prefab and the animated camera rig from Resources and parents
		/// both under environmentParent; if either prefab fails to load the method returns early,
		/// leaving mainCamera or cameraAnimParent unset.
		/// </summary>
		private void InitCameraData()
		{
				// 初始化主摄像机
				//主摄像机位置和角度
				GameObject cameraObj = Resources.Load("Show/ShowRecordCamera",typeof(GameObject)) as GameObject;
				if(cameraObj == null)
				{
						return;
				}
				GameObject insCameraObj = GameObject.Instantiate(cameraObj);
				mainCamera = insCameraObj.GetComponentInChildren<Camera>();
				insCameraObj.transform.SetParent(environmentParent.transform);

				//摄像机父类的位置和旋转角度
				mainCamera.transform.parent.localPosition = new Vector3(-0.0033f,1.296504f,5.730361f);
				// The fixed offsets place the camera's parent in front of the stage, turned 180
				// degrees about Y; StartPlayCameraAnim overrides the camera's position and
				// rotation every frame once it runs.
				mainCamera.transform.parent.localEulerAngles = new Vector3(10,-180,0);
				mainCamera.transform.localPosition = Vector3.zero;
				mainCamera.transform.localEulerAngles = new Vector3(-6.712006f, 0.00124f, -0.00021f);
				// 初始化动画数据
				GameObject cameraAnimObj = Resources.Load("Show/cameraAnim",typeof(GameObject)) as GameObject;
				if(cameraAnimObj == null)
				{
						return;
				}
				// The rig's first child must contain "Camera001" and "Camera001.Target", which
				// StartPlayCameraAnim follows.
				cameraAnimParent = GameObject.Instantiate(cameraAnimObj);
				cameraAnimParent.transform.SetParent(environmentParent.transform);
		}
		/// <summary>
		/// Builds one crew pair per position in gameData.crewsPosData from two consecutive JSON
		/// entries: position k uses entry 2k for the boy and 2k+1 for the girl. With 5 entries and
		/// 3 positions, positions 0 and 1 use entries 0 to 3, and position 2 stops because entry 5
		/// does not exist. SetColorGray runs before the leads are created, so only the scene and
		/// crew are dimmed. The leads are appended to CrewCharacterControl last so the dance loop
		/// drives them too.
		/// </summary>
		private void InitCharacterData()
		{
				// 角色数据
				this.CrewCharacterControl = new List<CCCharacterControl>();
		
				// 初始化小二小三
				int index = 0;
				foreach(Vector3 pos in gameData.crewsPosData)
				{
						// characterData
						// 取得角色数据
						if(index * 2 + 1 >= recordVideoData.crewCharacterData.Count)
						{
								// This break leaves only the loop, so when there are fewer crew
								// entries than positions the dimming and both lead characters
								// are still set up.
								break;
						}
						Transform pTrans = new GameObject("crews_").transform;
						pTrans.position = pos;

						CCCharacterSaveData charSaveData1 = new CCCharacterSaveData (LitJson.JsonMapper.ToObject (recordVideoData.crewCharacterData [index * 2]));
						CCCharacterSaveData charSaveData2 = new CCCharacterSaveData (LitJson.JsonMapper.ToObject (recordVideoData.crewCharacterData [index * 2 + 1]));

						CCCharacterControl boy = CCCharacterControl.CreateCharacter (charSaveData1, pTrans);
						string boyAnimatorName = "party_boy_animator";
						boy.Animation.SetAnimatorController (boyAnimatorName);
						boy.Animation.SetAutoSwithEnable (false);
						boy.InitShadow ();
						CrewCharacterControl.Add (boy);

						CCCharacterControl girl = CCCharacterControl.CreateCharacter (charSaveData2, pTrans);
						string girlAnimatorName = "party_girl_animator";
						girl.Animation.SetAnimatorController (girlAnimatorName);
						girl.Animation.SetAutoSwithEnable (false);
						girl.Dress.SetMakeup (charSaveData2.m_MakeupData);
						girl.InitShadow ();
						FaceMorphControl.ChangeColor (1, girl.Dress.body);
						CrewCharacterControl.Add (girl);

						index  += 1;
						pTrans.SetParent(environmentParent.transform);
				}

				// 给角色全部变暗
				SetColorGray();
				// 角色集合
				// 初始化主角
		
				CCCharacterSaveData charSaveData3 = new CCCharacterSaveData (LitJson.JsonMapper.ToObject (recordVideoData.girlCharacterData));
				CCCharacterSaveData charSaveData4 = new CCCharacterSaveData (LitJson.JsonMapper.ToObject (recordVideoData.boyCharacterData));

				Transform mainPTrans = new GameObject ("maincharacters").transform;
				mainPTrans.position = Vector3.zero;

				mainGirlCharacter = CCCharacterControl.CreateCharacter (charSaveData3, mainPTrans);
				string mainGirlAnimatorName = "party_main_girl_animator";
				mainGirlCharacter.Animation.SetAnimatorController (mainGirlAnimatorName);
		
				Debug.LogError(charSaveData3.m_MakeupData.GetJsonData().ToJson());
				mainGirlCharacter.Dress.SetMakeup(charSaveData3.m_MakeupData);
				mainGirlCharacter.InitShadow();

				mainBoyCharacter = CCCharacterControl.CreateCharacter (charSaveData4, mainPTrans);
				string mainBoyAnimatorName = "party_main_boy_animator";
				mainBoyCharacter.Animation.SetAnimatorController (mainBoyAnimatorName);
				mainBoyCharacter.InitShadow ();
		
				mainPTrans.SetParent(environmentParent.transform);

				CrewCharacterControl.Add(mainGirlCharacter);
				CrewCharacterControl.Add(mainBoyCharacter);
		}
		
		/// <summary>
		/// 让颜色都变暗
		/// </summary>
		private void SetColorGray()
		{
				// Dims by scaling each material's _Color by 0.7 and forcing alpha to 1, so (1,
				// 0.5, 0.2, 0.8) becomes (0.7, 0.35, 0.14, 1); materials without a _Color property
				// are left as they are.
				if(environmentParent == null)
				{
						return;
				}
		
				//很重要的一个步骤
				Renderer[] allRenderers = this.environmentParent.GetComponentsInChildren<Renderer>();
		
				// curSceneLight is only set when a scene model name contains "dance_light";
				// without one it is skipped.
				if(curSceneLight != null)
				{
						curSceneLight.SetActive(false);
				}

				foreach(Renderer render in allRenderers)
				{
						// Renderer.materials returns per-renderer material instances, so the
						// edited array is assigned back and the shared material assets keep their
						// colors.
						Material[] allMaterial = render.materials;
						
						for(int j = 0;j < allMaterial.Length;j++)
						{
								if(!allMaterial[j].HasProperty("_Color"))
								{
										continue;
								}
								Material material = allMaterial[j];
								Color pCurColor = material.GetColor("_Color");
								Color pGetColor = pCurColor * 0.7f;
								pGetColor.a = 1;
								material.SetColor("_Color",pGetColor);
						}
						render.materials = allMaterial;
				}
				if(curSceneLight != null)
				{
						curSceneLight.SetActive(true);
				}
		}
		
		/// <summary>
		/// Loads the fixed dance_scene stage, then instantiates each prefab named in sceneModels,
		/// skipping empty names and names that fail to load. A name containing "dance_light"
		/// (case-sensitive) becomes curSceneLight, and one containing "audio" in any case becomes
		/// curMusicParent; if several names match, the last one wins.
		/// </summary>
		private void InitSceneModels()
		{
				if(recordVideoData == null)
						return;
				
				// 初始化舞台
		
				GameObject stageObj = CCLoad.LoadGameObject("dance_scene",this.environmentParent.transform,true);

				for(int i = 0;i < recordVideoData.sceneModels.Count;i++)
				{
						if(string.IsNullOrEmpty(recordVideoData.sceneModels[i]))
						{
								continue;
						}
						GameObject obj = Resources.Load(recordVideoData.sceneModels[i],typeof(GameObject)) as GameObject;
						if(obj == null)
						{
								// 实例化不出有效的道具
								continue;
						}
						GameObject effectGameObj = GameObject.Instantiate(obj);
						effectGameObj.transform.SetParent(this.environmentParent.transform);
						//判断类型
						if(effectGameObj.transform.name.Contains("dance_light"))
						{
								curSceneLight = effectGameObj;
						}else if(effectGameObj.transform.name.ToLower().Contains("audio"))
						{
								curMusicParent = effectGameObj;
						}
				}
		}
		
		/// <summary>
		/// Copies the non-negative move indices from animOrderIndex into a reused list, so [2, -1,
		/// 0] becomes [2, 0]. With no data the list is left empty, not null, and the dance loop
		/// runs zero times.
		/// </summary>
		private void InitAnimData()
		{
				// 获取规定动作数据
				if(animIndexList == null)
				{
						animIndexList = new List<int>();
				}
				else
				{
						animIndexList.Clear();
				}
				// 动作部分
				if(recordVideoData == null)
				{
						return;
				}
				if(recordVideoData.animOrderIndex == null)
				{
						return;
				}
				for(int i = 0;i < recordVideoData.animOrderIndex.Count;i++)
				{
						int orderIndex = recordVideoData.animOrderIndex[i];
						// 不应该取到<0的值
						if(orderIndex < 0)
						{
								continue;
						}
						animIndexList.Add(orderIndex);
				}
		}
		
		/// <summary>
		/// Parses each entry as "time,category,index", dropping entries whose fields are not
		/// integers. For example, "25,3,1" means category 3, item 1, shown on the 25th 0.1-second
		/// tick of StartPlayDanceEffect, about 2.5 seconds after the dance starts.
		/// </summary>
		private void InitDanceEffectData()
		{
				// 获取特效数据
				this.effectDataList = new List<RecordEffectData>();
				if(recordVideoData == null || recordVideoData.danceEffectData == null)
				{
						return;
				}
				for(int i = 0;i < recordVideoData.danceEffectData.Count;i++)
				{
						if(string.IsNullOrEmpty(recordVideoData.danceEffectData[i]))
						{
								continue;
						}
						string[] dataArray = recordVideoData.danceEffectData[i].Split(',');
						int timeIndex = -1;
						if(!int.TryParse(dataArray[0],out timeIndex))
						{
								continue;
						}
						int type = -1;
						if(!int.TryParse(dataArray[1],out type))
						{
								continue;
						}
						int index = -1;
						if(!int.TryParse(dataArray[2],out index))
						{
								continue;
						}
					 
						this.effectDataList.Add(new RecordEffectData(timeIndex,(PartyCategory)type,index));
				}
		}
	
		/// <summary>
		/// Drops references to per-playback data; the GameObjects themselves go away when
		/// StopVideoAndBack destroys environmentParent right after this call.
		/// </summary>
		private void ClearVideoData()
		{
				// 清除老数据
				roseParticle = null;
				if(this.effectDataList != null)
				{
						for(int i = 0;i < this.effectDataList.Count;i++)
						{
							this.effectDataList[i] = null;
						}
				}
				this.effectDataList = null;
				this.animIndexList = null;
		
				this.curCurtainParent = null;
				this.curMusicParent = null;

				mainCamera = null;
				cameraAnimParent = null;
		}
   
		/// <summary>
		/// Keeps touch input off and the playback camera disabled while the transition shows for 2
		/// seconds, then starts the dance and reveals the video UI.
		/// </summary>
		IEnumerator ShowVideoPopupCoro()
		{
				GameMainController.Instance.SetTouchEnable(false);
				this.mainCamera.enabled = false;
				this.transitionParent.transform.localScale = Vector3.one;
				yield return new WaitForSeconds(2.0f);
				this.transitionParent.transform.localScale = Vector3.zero;
				this.mainCamera.enabled = true;
				gameData.isPlayingRecord = true;
		
				//开始播放动作
				playDanceCoro = StartCoroutine(StartPlayDance());
		
				GameMainController.Instance.SetTouchEnable(true);
				// 显示视频UI
				this.videoUIPanel.transform.localScale = Vector3.one;
		}
	
		/// <summary>
		/// 开始播放
		/// </summary>
		private IEnumerator StartPlayDance()
		{

				gameData.canPlayDanceEffect = true;
				animIsPlaying = true;
				// 播放道具协程
				timeRecord = 0;
				// Started by name because StopCoroutine with a string, as used in ReplayVideo and
				// StopVideoAndBack, only stops coroutines started in that form.
				StartCoroutine("StartPlayDanceEffect");
				isPlayingVideo = true;
				// 播放镜头动画
				isCameraAnimPlaying = true;
				StartCoroutine(StartPlayCameraAnim(0));
				// Clearing the flag right after the start lets the "FreeCamera" run place the
				// camera once and then leave its loop at the next end-of-frame check, before
				// "camera01" starts after the delay.
				isCameraAnimPlaying = false;
				//延迟下时间播放
				yield return new WaitForSeconds(0.5f);
				// The background music starts 0.5 seconds after the camera and effect loops start.
				PlayAnimBgMusic();
				isCameraAnimPlaying = true;
				StartCoroutine(StartPlayCameraAnim(1));

				// 开始播放歌曲（最起码应该运行一次，不然什么都播放不了）
				isProcessDance = true;
				for(int i = 0;i < animIndexList.Count;i++)
				{
						if(animIndexList[i] < 0)
								continue;
						foreach(CCCharacterControl crew in CrewCharacterControl)
						{
								crew.Animation.animator.SetTrigger("PlayDance");
								crew.Animation.animator.SetFloat("Blend",animIndexList[i]);
						}
						// Each index lasts one pass of the lead girl's move: the loop waits until
						// her layer-0 state becomes "Blend Tree", which means the PlayDance
						// trigger has taken effect, and then until she leaves it. The other
						// characters are not waited on.
						while(mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree") == false)
						{
								yield return new WaitForEndOfFrame();
						}
						while(mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
						{
								yield return new WaitForEndOfFrame();
						}
				}
				// 停止播放歌曲
				StopAnimBgMusic(true);
				isProcessDance = false;
				
				// Clearing animIsPlaying ends StartPlayDanceEffect at its next tick, and clearing
				// isCameraAnimPlaying ends the camera follow loop at its next frame.
				animIsPlaying = false;
				isPlayingVideo = false;
				isCameraAnimPlaying = false;

				yield return new WaitForEndOfFrame();
				// Only the two leads get the End trigger.
				mainGirlCharacter.Animation.animator.SetTrigger("End");
				mainBoyCharacter.Animation.animator.SetTrigger("End");
		
				//这个延迟时间要根据动作取消后的时间来修改
				yield return new WaitForSeconds(0.2f);
				//延迟几秒后关闭
				yield return new WaitForSeconds(4.0f);
				// Reached about 4.2 seconds after the last move ends.
				this.CloseVideoPopup();
		}
		/// <summary>
		/// 重播
		/// </summary>
		public void ReplayVideo()
		{
				// Restarts from the first move; StartPlayDance resets timeRecord and restarts the
				// effect coroutine, so timed effects replay from the first tick.
				if(this.playDanceCoro != null)
				{
						StopCoroutine(playDanceCoro);
				}
				StopCoroutine("StartPlayDanceEffect");
				playDanceCoro = StartCoroutine(StartPlayDance());
		}
		/// <summary>
		/// 开始播放镜头动画
		/// </summary>
		/// <returns>The play camera animation.</returns>
		/// <param name="pIndex">P index.</param>
		IEnumerator StartPlayCameraAnim(int pIndex)
		{
				// Index 0 plays "FreeCamera", index 1 plays "camera01" and index 2 plays "End";
				// any other index leaves the state name empty, and the coroutine ends without
				// moving the camera.
				if(cameraAnimParent == null)
				{
						Debug.LogError("cameraAnimParent is null !");
						yield break;
				}
				Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
				if(cameraAnimator == null)
				{
						Debug.LogError("cameraAnimator is null !");
						yield break;
				}
				// Counts the non-negative values among the first animIndexList.Count entries of
				// gameData.designDanceDataArray; exactly 8 selects the long camera path, and any
				// other count, such as 5, selects the short one.
				int pAnimCount = 0;
				for(int i = 0;i < animIndexList.Count;i++)
				{
						if(gameData.designDanceDataArray[i] < 0)
								continue;
						pAnimCount += 1;
				}
				
				string pStateName = string.Empty;
				switch(pIndex)
				{
				case 0:
						pStateName = "FreeCamera";
						break;
				case 1:
						pStateName = "camera01";
						// 因为时间的问题，让这个变化要清晰一点，Long表示8个动作，short表示5个动作
						if(pAnimCount == 8)
						{
								cameraAnimator.SetBool("longCamera",true);
						}else
						{
								cameraAnimator.SetBool("longCamera",false);
						}
						break;
				// 这个应该时独立的。
				case 2:
						pStateName = "End";
						break;
				}
				// 播放动画
				if(string.IsNullOrEmpty(pStateName))
				{
						yield break;
				}
				// Starts the state on layer 0 from normalized time 0, so a replay restarts the
				// camera path from its beginning.
				cameraAnimator.Play(pStateName,0,0);
				// 初始化摄像机移动节点
				Transform pFollowTrans = cameraAnimParent.transform.GetChild(0).FindChild("Camera001");
				Transform pFocusTrans = cameraAnimParent.transform.GetChild(0).FindChild("Camera001.Target");
				// Each frame the camera copies Camera001's position and looks at Camera001.Target,
				// until isCameraAnimPlaying turns false.
				while(isCameraAnimPlaying)
				{
						// 摄像机在FollowObj下，直接拿摄像机做处理
						mainCamera.transform.position = pFollowTrans.position;
						if(pIndex != 100)
						{
								mainCamera.transform.LookAt(pFocusTrans);
						}else
						{
								// 获取中心点人物的位置
								Vector3 pCharacterPos = pFocusTrans.position;
								Vector3 pDir = pCharacterPos - mainCamera.transform.position;
								Quaternion pRotation = Quaternion.LookRotation(pDir);
								mainCamera.transform.rotation = pRotation;
						}
						yield return new WaitForEndOfFrame();
				}
		}
	
		/// <summary>
		/// 开始播放舞台道具特效
		/// </summary>
		/// <returns>The play dance effect.</returns>
		IEnumerator StartPlayDanceEffect()
		{
				// Clearing the dictionary lets effects from a previous run be created again on
				// replay.
				showEffectDic.Clear();
				// 限定秒循环
				while(animIsPlaying)
				{
						// 比较最后一次播放特效时间，如果达到数据设置的特效时间，就显示特效，如果没有达到则继续循环
						yield return new WaitForSeconds(0.1f);
						// timeRecord reaches 1 after the first 0.1-second wait, so an entry fires
						// on the tick whose count equals its timeIndex, and entries with timeIndex
						// 0 or below never fire; several entries may fire on the same tick.
						timeRecord ++;
						for(int i = 0;i < effectDataList.Count;i++)
						{
								if(effectDataList[i].timeIndex == timeRecord)
								{
										OnItemClick(effectDataList[i].category,effectDataList[i].index);	
								}
						}
				}
		}
	
		/// <summary>
		/// Raises the item click event.
		/// </summary>
		/// <param name="category">Category.</param>
		/// <param name="index">Index.</param>
		private void OnItemClick(PartyCategory category,int index)
		{		
				// 如果不存在，则创建新特效(灯光特效单独处理)
				string key = string.Empty;
				// Non-light effects are keyed by category and index (category 2, index 4 gives
				// "effect_2_4") and are created once per run. Scene lights share the single key
				// "Light", so a new light destroys the previous one and takes its slot.
				if(category != PartyCategory.SceneLight)
				{
						key = "effect_" + (int)category + "_" + index;
						// 已经存在的特效就不再创建了
						if(showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
						{
								return;
						}
				}else
				{
						key = "Light";
						if(showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
						{	
								// 替换的模型需要把之前其他的灯光更改为null
								Destroy(showEffectDic[key]);
						}
				}
		
				// 放置的特效模型名
				string effectPrefabsName = PartyCategoryExtensions.GetItemScenePrefabsName(category,index);
		
				// Loaded under environmentParent, so the effect is destroyed along with the
				// playback root.
				GameObject tempEffectObj = CCLoad.LoadGameObject(effectPrefabsName,this.environmentParent.transform,true);
				if(tempEffectObj == null)
				{
						return;
				}
		
				if(!showEffectDic.ContainsKey(key))
				{
						showEffectDic.Add(key,tempEffectObj);
				}else
				{
						showEffectDic[key] = tempEffectObj;
				}
				ParticleSystem[] partcleArray = tempEffectObj.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in partcleArray)
				{
						particle.Play();
				}
		
				AudioSource tempAudio = tempEffectObj.GetComponent<AudioSource>();
				if(tempAudio != null)
				{
						CCSound.Play(tempEffectObj,false);
				}
		
				//替换操作
				PartyEffect tempPartyEffect = tempEffectObj.GetComponent<PartyEffect>();
				// Effects flagged with flowCharacter are pointed at the lead girl's transform.
				if(tempPartyEffect != null && tempPartyEffect.flowCharacter)
				{
						tempPartyEffect.Flower = mainGirlCharacter.transform;
				}
		}
	
		/// <summary>
		/// Non-null while StopVideoAndBack is running.
		/// </summary>
		private Coroutine closeVideoCoroutine = null;
		
		/// <summary>
		/// 关闭视频弹框
		/// </summary>
		/// <returns>The close video popup coro.</returns>
		IEnumerator StopVideoAndBack()
		{
				// Undoes a PauseGame call from OnPauseButtonClick before teardown continues.
				if(isPause)
				{
						isPause = false;
						GameMainController.Instance.ResumeGame();
				}
				// 动画停止播放
				animIsPlaying = false;
				isCameraAnimPlaying = false;
				recordVideoData = null;
				if(this.playDanceCoro != null)
				{
						StopCoroutine(this.playDanceCoro);	
				}
				StopCoroutine("StartPlayDanceEffect");
				soundManager.UnPauseSoundLayer (TabTale.SoundLayer.Music);
				soundManager.StopSoundLayer (TabTale.SoundLayer.Main);
		
				// Listeners receive processRecordVideoSignal(false) one frame after the loops are
				// stopped, mirroring the true dispatch in InitVideoData.
				yield return new WaitForEndOfFrame();
				gameData.processRecordVideoSignal.Dispatch(false);
		
				//動畫結束，開始做後面操作
				ClearVideoData();

				//播放完动作还要恢复客人场景和角色
				if(this.hideTargetParent != null)
				{
						this.hideTargetParent.SetActive(true);
				}
				if(this.grayBg != null)
				{
						this.grayBg.transform.localScale = Vector3.one;
				}
				if(this.videoUIPanel != null)
				{
						this.videoUIPanel.transform.localScale = Vector3.zero;
				}

				// Removes the camera rig, stage, characters and spawned effects in one call.
				Destroy(environmentParent);
				gameData.isPlayingRecord = false;
				hasAddMakeupData = false;
				closeVideo = false;

				timeRecord = 0;
				paused = false;
				// Time scale is reset to 1 whatever it was during playback.
				Time.timeScale = 1;

				PauseAnimBgMusic(false);
				StopAnimBgMusic();
				soundManager.StopSoundLayer (TabTale.SoundLayer.Main);
		
				//释放资源
				yield return new WaitForEndOfFrame();
				Resources.UnloadUnusedAssets();
				GC.Collect();
				yield return new WaitForEndOfFrame();
				// 清空协程
				if(closeVideoCoroutine != null)
				{
						// Clearing this lets CloseVideoPopup start a new close during the next
						// playback.
						closeVideoCoroutine = null;
				}
		}
	
		#region 背景音乐动作
		/// <summary>
		/// 这个和动作的音效不一样，动作音效会自动播放，不需要特殊控制
		/// </summary>
		private void PlayAnimBgMusic()
		{
				// Volume is reset to 1 and the clip rewound to 0 because ChangeAudioVolume may
				// have faded this same source to 0 on an earlier run.
				if(!CCSound.GetSoundEnable())
				{
						return;
				}
				if(curMusicParent == null)
				{
						return;
				}
				AudioSource tempAudio = curMusicParent.GetComponent<AudioSource>();
				if(tempAudio == null)
				{
						return;
				}
				// 开始播放前先调节下音量
				tempAudio.volume = 1;
				//播放
				tempAudio.time = 0;
				tempAudio.Play();
		}
	
		// 播放音效的暂停，不是客户那边的音效不需要暂停
		private void PauseAnimBgMusic(bool pPause)
		{	
				// Besides the music source, also pauses or unpauses CCSound's game-object sounds,
				// but only while a dance is in progress.
				if(!CCSound.GetSoundEnable())
				{
						return;
				}
				if(curMusicParent == null)
				{
						return;
				}
				// 只有处在跳舞的时候才可以暂停
				if(!isProcessDance)
				{
						return;
				}
				AudioSource tempAudio = curMusicParent.GetComponent<AudioSource>();
				if(tempAudio == null)
				{
						return;
				}
				if(pPause)
				{
						tempAudio.Pause();
						CCSound.PauseGameObjectSound();
				}else
				{
						tempAudio.Play();
						CCSound.UnPauseGameObjectSound();
				}
		}
		
		// 结束播放音效的暂停
		private void StopAnimBgMusic(bool pAtOnece = false)
		{ 
				// With pAtOnece true the music stops immediately; otherwise LeanTween fades it
				// from 1 to 0 over 1 second through ChangeAudioVolume.
				if(!CCSound.GetSoundEnable())
				{
						return;
				}
				if(curMusicParent == null)
				{
						return;
				}
				AudioSource tempAudio = curMusicParent.GetComponent<AudioSource>();
				if(tempAudio == null)
				{
						return;
				}
				// 延迟一段时间声音再减弱
				if(!pAtOnece)
				{
						LeanTween.value(gameObject,1,0,1.0f).setOnUpdate(ChangeAudioVolume);
				}else
				{
						tempAudio.Stop();
				}
		}
		
		/// <summary>
		/// Called on each update of the fade tween and stops the source once the value reaches 0.
		/// </summary>
		private void ChangeAudioVolume(float pValue)
		{
				if(curMusicParent == null)
				{
						return;
				}
				AudioSource tempAudio = curMusicParent.GetComponent<AudioSource>();
				if(tempAudio == null)
				{
						return;
				}
				tempAudio.volume = pValue;
				if(pValue == 0)
				{
						tempAudio.Stop();
				}
		}
		#endregion
		
		#region 界面参数
		private void OnBackButtonClick(CCButton button)
		{
				CloseVideoPopup();
		}
		/// <summary>
		/// Toggles between PauseGame and ResumeGame; the isPause setter swaps the button sprite,
		/// and PauseAnimBgMusic only acts while a dance is in progress.
		/// </summary>
		private void OnPauseButtonClick(CCButton button)
		{
				// 暂停时需要停止播放视频
				isPause = !isPause;
				if(isPause)
				{
						GameMainController.Instance.PauseGame();
				}else
				{
						GameMainController.Instance.ResumeGame();
				}

				PauseAnimBgMusic(isPause);
		}
		#endregion

		bool _isPause;
		/// <summary>
		/// Sets pauseButtonSprite[1] when paused and [0] otherwise, so the array needs at least two
		/// sprites.
		/// </summary>
		private bool isPause {
				get {
						return _isPause;
				}
				set {
						_isPause = value;
						int index = _isPause ? 1 : 0;
						pauseButton.GetComponent<UnityEngine.UI.Image> ().sprite = pauseButtonSprite[index];
				}
		}

		public void SubscribeToBackButtonEvent(){
				backButtonService.AddListener(this);
		}
		public void UnSubscribeFromBackButtonEvent(){
				backButtonService.RemoveListener(this);
		}
		/// <summary>
		/// Returns true while touch input is disabled, for example during the 2-second transition,
		/// and during playback, where back toggles pause instead of closing the video; otherwise it
		/// returns false.
		/// </summary>
		public bool HandleBackButtonPress(){

				if (!GameMainController.Instance.GetTouchEnable()) {
						return true;
				}

				if (gameData.isPlayingRecord) {
						OnPauseButtonClick (pauseButton);
						return true;
				}
				

				return false;
		}
}
