using UnityEngine;

namespace TabTale.Zenmenia
{
		/// <summary>
		/// The list of the Map_Video popup: when the popup opens, one item per saved dance video, in the
		/// saved order, made from the item prefab under this object and handed its video.
		/// </summary>
		public class ShowRecordVideoListView : GameView
		{
				private const string ItemPrefabPath = "Show/ShowRecordVideoItem";

				protected override void Start ()
				{
						base.Start ();
						foreach (RecordVideoData videoData in VideoData.Instance.AllVideosData.myDanceVideoData) {
								GameObject item = CCLoad.LoadGameObject (ItemPrefabPath, transform, true);
								item.SendMessage ("InitUI", videoData);
						}
				}
		}
}
