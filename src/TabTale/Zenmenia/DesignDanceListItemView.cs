/*
 * One slot of the dance list. It locks itself unless the required product is purchased or
 * neverLocked is set, registers itself in PartyData's slot arrays, and is filled by
 * initDanceListItemSignal or changed by setDanceItemListItemDataSignal. During the design step a
 * filled, unlocked slot can be dragged under targetDragParent; a drag longer than 50 pixels asks
 * PartyData to change slot data before the slot snaps back to its recorded parent and position.
 * Selection signals keyed by slot index toggle the tip, select and delete visuals, and the
 * PlayDance step hides them.
 */
using System;
using TabTale.Plugins;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

namespace TabTale.Zenmenia
{
    public class DesignDanceListItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject lockEffectObj;
        public GameObject tipEffectObj;
        public GameObject selectEffectObj;
        public GameObject deleteButton;
        public GameObject targetDragParent;

        /// <summary>
        /// The original parent and local position are captured in OnRegister and used to put the
        /// slot back after a drag.
        /// </summary>
        private GameObject targetRecordParent;
        private Vector3 recordPos;
        [SerializeField]
        private int targetIndex = 0;
        [SerializeField]
        private bool isLocked = false;
        public bool neverLocked = false;
        private bool isTipShow = false;
        /// <summary>
        /// -1 means the slot holds no move.
        /// </summary>
        private int targetAnimIndex = -1;
        public Vector3 offsetPos = Vector3.zero;
        private Camera uiCamera;
        /// <summary>
        /// True only while the slot holds a move; drags and step changes are ignored while it is
        /// false.
        /// </summary>
        private bool isInit = false;
        public GameObject imageShield;

        #region Signal Injections

        [Inject]
        public GameData mGameData { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public StoreUpdatePriceSignal refreshRvSignal { get; set; }

        [Inject]
        public PartyStepControlSignal processDanceStepSignal { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public StoreData storeData { get; set; }

		public bool IsLocked { get { return isLocked; } }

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
            gameData.initDanceListItemSignal.AddListener(this.InitItemEvent);
            gameData.curDanceListSelectSignal.AddListener(this.ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.AddListener(this.ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.AddListener(this.ProcessDanceListItemChangeEvent);
            processDanceStepSignal.AddListener(ProcessDanceStepEvent);

            // The camera comes from a parent object; MoveTargetObj needs it to turn screen
            // positions into world points.
            uiCamera = this.GetComponentInParent<Camera>();

            tipEffectObj.SetActive(false);
            selectEffectObj.SetActive(false);
            deleteButton.SetActive(false);
            targetRecordParent = this.transform.parent.gameObject;
            recordPos = this.transform.localPosition;

            // InitLoackStatus runs now and again on every refreshRvSignal. Each run calls Init, so
            // the shared arrays follow the lock state; Init is then called once more below.
            refreshRvSignal.AddListener(InitLoackStatus);
            InitLoackStatus();
            Init();
		}

		protected override void OnUnRegister()
        {
            gameData.initDanceListItemSignal.RemoveListener(this.InitItemEvent);
            gameData.curDanceListSelectSignal.RemoveListener(this.ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.RemoveListener(this.ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.RemoveListener(this.ProcessDanceListItemChangeEvent);
            refreshRvSignal.RemoveListener(this.InitLoackStatus);
            processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
			base.OnUnRegister();
		}

        /// <summary>
        /// Acts only in the design step. A locked slot opens the DanceTime mini store in the
        /// default version and shows imageShield until pointer up; otherwise it starts the
        /// full-version purchase.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            {
                return;
            }
            CCSound.Play(GameAudioType.Button_Normal);
            if (isLocked)
            {
                if (GameData.Instance.IsDefaultVersion)
                {
                    if (imageShield != null)
                    {
                        imageShield.SetActive(true);
                    }
                    MiniStoreManager.MiniType = CCMiniStoreType.DanceTime;
                    GameMainController.Instance.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
                }
                else
                {
                    GameMainController.Instance.BuyFullVersion(null);
                }
                return;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            {
                return;
            }
            if (imageShield != null)
            {
                imageShield.SetActive(false);
            }
            if (isLocked)
            {
                return;
            }
        }

        /// <summary>
        /// A drag starts only for an unlocked, filled slot in the design step. The visuals are
        /// hidden and the slot moves under targetDragParent, which MoveTargetObj undoes on release.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            {
                return;
            }
            if (isLocked || !isInit)
            {
                return;
            }

            tipEffectObj.SetActive(false);
            deleteButton.SetActive(false);
            selectEffectObj.SetActive(false);

            startDragPos = eventData.position;
            this.transform.SetParent(targetDragParent.transform);
        }
        Vector2 startDragPos = Vector2.zero;
        public void OnDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            {
                return;
            }
            if (isLocked || !isInit)
            {
                return;
            }

            MoveTargetObj(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
            {
                return;
            }
            if (isLocked || !isInit)
            {
                return;
            }
            // Squared distance is compared with 50*50. A move of (30,40), distance exactly 50,
            // gives 2500 and does not count, while (30,41) gives 2581 and does; shorter drags only
            // snap back.
            if (Vector2.SqrMagnitude(eventData.position - startDragPos) > 50 * 50)
            {
                // The data change runs while the slot is still at its dropped position, because
                // the transform is passed along before MoveTargetObj resets it.
                gameData.CheckChangeDanceListItemData(uiCamera, targetIndex, this.transform);
                gameData.checkDesignDanceOverSignal.Dispatch();
            }

            MoveTargetObj(eventData.position, true);

            // Re-applies the current selection to restore the visuals hidden when the drag
            // started.
            ProcessDanceListItemSelectedEvent(gameData.curDanceListIndex);
        }

        /// <summary>
        /// With pReset, the slot returns to its recorded parent and local position. Otherwise it is
        /// placed at the pointer's world point and then shifted by offsetPos taken in the slot's
        /// own local space.
        /// </summary>
        private void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
        {
            if (pReset)
            {
                this.transform.SetParent(targetRecordParent.transform);
                this.transform.localPosition = recordPos;
                return;
            }
            var pos = uiCamera.ScreenToWorldPoint(pScreenPos);
            this.transform.position = pos;
            this.transform.position = this.transform.TransformPoint(offsetPos);
        }

        private void Init()
        {
            // Locked or empty slots are stored as -1 and not advanced. Unlocked slots are added to
            // listAvailableDanceItem once, and that list's count sets how many filled slots make
            // the design full.
            gameData.designDanceDataArray[targetIndex] = isLocked || !isInit ? -1 : targetAnimIndex;
            gameData.designDanceAdvancedArray[targetIndex] = isLocked || !isInit ? false : gameData.designDanceAdvancedArray[targetIndex];
            gameData.danceListItemPosArray[targetIndex] = this.transform;

            if (!isLocked && !gameData.listAvailableDanceItem.Contains(targetIndex))
            {
                gameData.listAvailableDanceItem.Add(targetIndex);
            }
        }

        /// <summary>
        /// Only the slot with a matching index reacts, and a locked slot opens the mini store
        /// instead of filling. Otherwise the texture becomes a centred sprite at native size and
        /// the move and advanced flag go into the shared arrays. The slot then becomes the current
        /// selection, which is broadcast so the other slots turn their tip off.
        /// </summary>
        private void InitItemEvent(int pTargetIndex, Texture2D pTexture, int pIndex, bool pIsAdvanced)
        {
            if (pTargetIndex != targetIndex)
            {
                return;
            }
            if (isLocked)
            {
                MiniStoreManager.MiniType = CCMiniStoreType.DanceTime;
                GameMainController.Instance.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
                return;
            }
            GetComponent<Image>().sprite = Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), Vector2.one * 0.5f);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();
            targetAnimIndex = pIndex;

            gameData.designDanceDataArray[targetIndex] = pIndex;
            gameData.designDanceAdvancedArray[targetIndex] = pIsAdvanced;

            /// Update display state
            isInit = true;
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);
            gameData.curDanceListIndex = targetIndex;
            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
            gameData.curDanceListSelectByIndexSignal.Dispatch(gameData.curDanceListIndex);
        }

        /// <summary>
        /// Every slot records whether it is the selected one, but empty slots (-1) leave their
        /// visuals unchanged.
        /// </summary>
        private void ProcessDanceListItemSelectedEvent(int pTargetIndex)
        {
            isTipShow = (pTargetIndex == targetIndex);
            if (targetAnimIndex < 0)
            {
                return;
            }
            tipEffectObj.SetActive(isTipShow);
            deleteButton.SetActive(true);
            selectEffectObj.SetActive(true);
        }

        /// <summary>
        /// Each slot shows its tip only when its index matches, and the matching slot also writes
        /// itself back as the current index.
        /// </summary>
        private void ProcessDanceListItemSelectByIndexEvent(int pSortIndex)
        {
            var state = (pSortIndex == targetIndex);
            tipEffectObj.SetActive(state);
            if (state)
            {
                gameData.curDanceListIndex = targetIndex;
            }
        }

        /// <summary>
        /// The move is read from designDanceDataArray, not from the signal. A negative value or a
        /// null texture empties the slot with -1 and a clear image; otherwise the sprite and
        /// visuals are redrawn and the current selection is kept.
        /// </summary>
        private void ProcessDanceListItemChangeEvent(int pTargetIndex, Texture2D pTexture)
        {
            if (targetIndex != pTargetIndex)
            {
                return;
            }
            targetAnimIndex = gameData.designDanceDataArray[pTargetIndex];
            isInit = targetAnimIndex >= 0;
            if (targetAnimIndex < 0 || pTexture == null)
            {
                gameData.designDanceDataArray[pTargetIndex] = -1;
                targetAnimIndex = -1;
                GetComponent<Image>().sprite = null;
                GetComponent<Image>().color = Color.clear;
                selectEffectObj.SetActive(false);
                deleteButton.SetActive(false);
                tipEffectObj.SetActive(false);
                isInit = false;
                return;
            }
            GetComponent<Image>().sprite = Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), Vector2.one * 0.5f);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);
            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
        }

        private void InitLoackStatus()
        {
            // The default version checks the DanceTime purchase and other versions check
            // FullVersion. If that product is not purchased the slot is locked, unless neverLocked
            // is set.
            isLocked = GameData.Instance.IsDefaultVersion ? !storeData.IsPurchased(GameProductID.DanceTime) : !storeData.IsPurchased(GameProductID.FullVersion);
            

            if (neverLocked)
            {
                isLocked = false;
            }
            lockEffectObj.SetActive(isLocked);
            Init();
        }

        /// <summary>
        /// Empty slots ignore step changes. PlayDance hides every visual, and DesignDance restores
        /// select and delete and shows the tip on the current slot only; any other step leaves the
        /// visuals unchanged.
        /// </summary>
        private void ProcessDanceStepEvent(DanceStep pStep)
        {
            if (!isInit)
            {
                return;
            }
            var tipState = gameData.curDanceListIndex == targetIndex;

            switch (pStep)
            {
                case DanceStep.PlayDance:
                    tipEffectObj.SetActive(false);
                    selectEffectObj.SetActive(false);
                    deleteButton.SetActive(false);
                    break;
                case DanceStep.DesignDance:
                    tipEffectObj.SetActive(tipState);
                    selectEffectObj.SetActive(true);
                    deleteButton.SetActive(true);
                    break;
            }
        }
    }
}
