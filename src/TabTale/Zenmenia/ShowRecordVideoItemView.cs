/*
 * Shows one saved recording in a list. InitUI copies a RecordVideoData into the title, like count
 * and new tag, then InitPreviewTexture loads the preview image from persistent storage and crops
 * it to fit the image's aspect. PlayTargetVideo clears the new flag and dispatches
 * playFullVideoDataSgnal, which ShowMyRecordVideoManager.InitVideoData listens to.
 * DeleteTargetVideo removes the recording from the saved list, saves it and destroys this item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace TabTale.Zenmenia
{
		/// <summary>
		/// 捕获窗口里的预览视频拥有者
		/// </summary>
		public class ShowRecordVideoItemView : GameView
		{
				/// <summary>
				/// 预览图对象
				/// </summary>
				public RawImage targetPreviwImage;
				/// <summary>
				/// 视频预览标题
				/// </summary>
				public Text titleContentText;
				/// <summary>
				/// 投票数
				/// </summary>
				public Text fansNumText;
				/// <summary>
				/// 是否是新的视频
				/// </summary>
				public GameObject newTagObj;
		
				/// <summary>
				/// 保存的目标地址(目标视频的数据)
				/// </summary>
				public RecordVideoData targetVideoData;
		
				/// <summary>
				/// 预览图的地址
				/// </summary>
				private string previewTexturePath = string.Empty;
		
				/// <summary>
				/// 目标对象的名字(跳转时使用)
				/// </summary>
				private string targetShowName = String.Empty;
		
				/// <summary>
				/// 演出次数的标志(目标视频)
				/// </summary>
				public int showTimesIndex;

		
				[Inject] public GameData gameData { get; set; }
				[Inject] public GameRecordStateModel recordStateModel { get; set; }
				[Inject] public GamePluginManager pluginManager { get; set; }

				protected override void OnRegister ()
				{
						base.OnRegister ();
				}
				protected override void OnUnRegister ()
				{
						targetPreviwImage = null;
						titleContentText = null;
						fansNumText = null;
						newTagObj = null;
						base.OnUnRegister ();
				}

				/// <summary>
				/// 初始化UI相关数据(目标数据共享)
				/// </summary>
				private void InitUI (RecordVideoData videoData)
				{
						// 保存视频数据
						this.targetVideoData = videoData;
						// 假设都是已经被初始化过的视频数据
						// 粉丝图标数目
						showTimesIndex = this.targetVideoData.showTimesIndex;
						targetShowName = this.targetVideoData.showName;
						previewTexturePath = this.targetVideoData.preViewTexturePath;
						int likesNum = this.targetVideoData.likesNum;
						bool isTargetNew = this.targetVideoData.isNew;
						string targetSaveTimeString = this.targetVideoData.saveTime;
						int timeBaseFactory = this.targetVideoData.timeBaseFactor;
						// 设置new标志
						newTagObj.SetActive (isTargetNew);
						// 这里注意时间的加成
						// 保存时间的一个时间和本次的一个时间对比，确定距离多少个小时
						if (!string.IsNullOrEmpty (targetSaveTimeString)) {
								DateTime targetSaveTime = DateTime.Parse (targetSaveTimeString);
								// 当前和原来保存时间的时间差
								float hours = (float)(DateTime.Now - targetSaveTime).TotalHours;
								// Likes grow with the fourth root of the hours since saving: with
								// timeBaseFactor 10 and 16 hours elapsed, 16^0.25 = 2, so 20 likes
								// are added; an empty saveTime adds nothing.
								likesNum += Mathf.CeilToInt (timeBaseFactory * Mathf.Pow (hours, 0.25f));
						}
						fansNumText.text = likesNum.ToString ();
						// 视频预览标题
						string previewVideoTitle = GameLocalization.Get ("txt_map_performance");
						// The localized title's "XX" placeholder becomes the show count.
						previewVideoTitle = previewVideoTitle.Replace ("XX", showTimesIndex.ToString ());
						titleContentText.text = previewVideoTitle;
			
						// 加载预览图
						StartCoroutine (InitPreviewTexture ());
				}
		
				IEnumerator InitPreviewTexture ()
				{
						if (string.IsNullOrEmpty (previewTexturePath)) {
								yield break;
						}
				
						string pTexturePath = string.Empty;
						string pHeaderPath = Application.platform == RuntimePlatform.IPhonePlayer ? "file://" : "file://";
						pTexturePath = pHeaderPath + Application.persistentDataPath + "/" + previewTexturePath;
		
						Texture2D pPreViewTexture = null;
						//走本地加载
						using (WWW www = new WWW(pTexturePath)) {
								yield return www;
								if (!string.IsNullOrEmpty (www.error)) {
										Debug.LogError (www.error);
										yield break;
								}
								pPreViewTexture = www.texture;
						}
						RawImage pTargetImage = targetPreviwImage.GetComponent<RawImage> ();
						if (pTargetImage == null) {
								yield break;
						}
						RectTransform pRect = pTargetImage.GetComponent<RectTransform> ();
						pTargetImage.texture = pPreViewTexture;
						//最终角色要拍摄成横屏的
						bool pBaseWeightOrHeight = ((float)pPreViewTexture.height / (float)pPreViewTexture.width) > (pRect.GetHeight () / pRect.GetWidth ());
						Rect pRealRect = pTargetImage.uvRect;
						if (pBaseWeightOrHeight) {
								float pRealHeight = pRect.GetWidth () / (float)pPreViewTexture.width * (float)pPreViewTexture.height;
								//按高度拉升或缩小比例
								pRealRect.height = pRect.GetHeight () / pRealHeight;
								pRealRect.y = (Mathf.Abs (1 - pRealRect.height)) / 2;
						} else {
								float pRealWight = pRect.GetHeight () / (float)pPreViewTexture.height * (float)pPreViewTexture.width;
								//按宽度拉升或缩小比例
								pRealRect.width = pRect.GetWidth () / pRealWight;
								pRealRect.x = (Mathf.Abs (1 - pRealRect.width)) / 2;
						}
						pTargetImage.uvRect = pRealRect;
				}
		
				/// <summary>
				/// 点击播放
				/// </summary>
				public void PlayTargetVideo ()
				{
						// 只要点击就会把new消掉
						targetVideoData.isNew = false;
						bool isTargetNew = targetVideoData.isNew;
						newTagObj.SetActive (isTargetNew);
						// Hands the recording to ShowMyRecordVideoManager for playback.
						PartyData.Instance.playFullVideoDataSgnal.Dispatch (targetVideoData);
				}
		
				/// <summary>
				/// 点击删除该视屏
				/// </summary>
				public void DeleteTargetVideo ()
				{
						// Removes the recording from the saved list and writes it back before the
						// item is destroyed.
						VideoData.Instance.AllVideosData.myDanceVideoData.Remove (targetVideoData);
						VideoData.Instance.SaveNewVideosData ();
						// 删除场景
						GameObject.Destroy (this.gameObject);
				}		
		}
}
