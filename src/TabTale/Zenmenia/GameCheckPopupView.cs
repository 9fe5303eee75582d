/*
 * Builds a completion meter from every GameCheckListItem under the popup. Each finished item adds
 * an equal share, and each unfinished one has its Image hidden. Init sets the fill and a
 * rounded-up percentage once; with no items it returns before touching either.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    [RequireComponent(typeof(AppModalView))]
    public class GameCheckPopupView : CCPopupView
    {
        private float procress = 0;
        private float procressNum = 0;
        public Text ProcressText;
        public Image ProcressImage;

        protected override void Init()
        {
            base.Init();

            GameCheckListItem[] tItems = transform.GetComponentsInChildren<GameCheckListItem>();

            if (tItems.Length == 0)
            {
                return;
            }

            // Each item is worth 1/N, so with 3 items and 2 finished the progress is about 0.667,
            // shown as 67%.
            procressNum = 1f / tItems.Length;
            for (int i = 0; i < tItems.Length; i++)
            {
                SetItem(tItems[i]);
            }

            ProcressImage.fillAmount = procress;
            ProcressText.text = Mathf.CeilToInt(procress * 100).ToString() + "%";
        }

        private void SetItem(GameCheckListItem pItem)
        {
            bool tItemFinish = m_MainCtrl.gameData.GetCurSceneItemFinish(pItem.ItemID);
            if (!tItemFinish)
            {
                pItem.transform.GetComponent<Image>().enabled = false;
                return;
            }
            else
            {
                procress += procressNum;
            }
        }
    }
}
