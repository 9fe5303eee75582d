/*
 * Delete button for one dance-list slot. A press plays the button sound and scales the button to
 * 1.1 until release. A click clears slot targetIndex by dispatching setDanceItemListItemDataSignal
 * with a null texture, then dispatches checkDesignDanceOverSignal so the full and preview states
 * are recounted.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class DesignDanceListItemRemoveView : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public int targetIndex = 0;

        #region Signal Injections

        [Inject]
        public SoundManager soundManager { get; set; }

        private PartyData gameData
        {
            get
            {
                return PartyData.Instance;
            }
        }
        #endregion
		protected override void OnRegister()
		{
			base.OnRegister();
		}

		protected override void OnUnRegister()
		{
			base.OnUnRegister();
		}
        public void OnPointerClick(PointerEventData eventData)
        {
            CCSound.Play(GameAudioType.Button_Normal);

            // A null texture makes the matching slot view empty itself and store -1 in
            // designDanceDataArray.
            gameData.setDanceItemListItemDataSignal.Dispatch(targetIndex, null);
            gameData.checkDesignDanceOverSignal.Dispatch();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            CCSound.Play(GameAudioType.Button_Normal);
            transform.localScale = Vector3.one * 1.1f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = Vector3.one;
        }
    }
}
