/*
 * Drives one draggable dance-move tile in a scrolling list. A press and release without a drag
 * selects the move, or, when the tile is locked, requests a rewarded ad, opens the mini store or
 * starts the full-version purchase. The first drag movement past a small threshold fixes the
 * direction. Horizontal drags scroll the parent ScrollRect by hand, and vertical drags lift
 * targetMoveObj under targetDragParent so it follows the pointer until it is dropped and handed to
 * PartyData. OnRegister must run before any pointer event because it caches the scroll rect,
 * camera, original parent and scale; InitLoackStatus recomputes the lock state at registration and
 * whenever either refresh signal fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class DesignDanceSkillItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Chosen once per drag inside OnDrag and reset to None at drag start and end; None means
        /// the pointer has not yet moved far enough to decide.
        /// </summary>
        private enum DragDirection
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2
        };

        private const string rvFlurryAvailKey = "Impression";
        private const string rvFlurryClickKye = "Clicks";
        public bool useScale = true;
        public int targetAnimIndex;
        public Vector3 targetScale = Vector3.one * 1.1f;
        /// <summary>
        /// Scale captured in OnRegister before any drag; OnEndDrag restores it after targetScale
        /// was applied during a vertical drag.
        /// </summary>
        private Vector3 recordScale;
        public GameObject targetMoveObj;
        public GameObject targetDragParent;
        /// <summary>
        /// Original parent of targetMoveObj; MoveTargetObj with pReset puts the object back under
        /// it at local origin.
        /// </summary>
        private GameObject targetRecordParent;
        public GameObject selectEffectObj;
        [SerializeField]
        private bool isSelected;
        [SerializeField]
        private bool isLocked;
        public GameObject mLockekObj;
        /// <summary>
        /// When true, InitLoackStatus always unlocks the tile; SetLockInfoData overwrites this
        /// inspector value outside the default version.
        /// </summary>
        public bool neverLocked;
        [SerializeField]
        private bool isAdvanced;
        public Vector3 offSetPos = Vector3.zero;
        private ScrollRect scrollRect;
        [SerializeField]
        private DragDirection dragDir;
        private Camera uiCamera;
        [SerializeField]
        private float dragAngel = 45f;
        /// <summary>
        /// Both widths are refreshed by InitUiData at each drag start, and SetScrollData divides by
        /// their difference.
        /// </summary>
        private float uiCanvasScalerWith = 1366f;
        private float uiGridWith = 1366f;
        public GameObject imageShield;

        public bool isFirstSkill;
        public bool useRankLock;
        private bool rankLock;
        public int rankLockLevel;
        public GameObject rankLockUI;
        public bool useRvLock;
        /// <summary>
        /// Set only in InitLoackStatus; a locked RV tile requests an ad on release only while this
        /// is true.
        /// </summary>
        private bool mIsRvReady;
        public GameObject getFreeObj;
        /// <summary>
        /// OnRegister appends the tile index, so index 5 gives "DanceMove_5"; the same string is
        /// the analytics value, the temp-release key and the key RewardResultEvent matches ad
        /// results against.
        /// </summary>
        private string rvFlurryValue = "DanceMove_";
        public GameObject getFreeEffect;

        [Inject]
        public GameData mGameData { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public StoreUpdatePriceSignal refreshRvSignal { get; set; }

        [Inject]
        public UpdateRvButtonSignal refreshSignal { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public StoreData storeData { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal { get; set; }

        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

        /// <summary>
        /// PartyData singleton holding the shared dance signals and drag state, distinct from the
        /// injected mGameData.
        /// </summary>
        private PartyData gameData { get { return PartyData.Instance; } }
        private GameObject tipHand;
        /// <summary>
        /// True while the guide under that key is still enabled; a press or drag start dispatches
        /// -1 to hide the hand and marks the guide finished.
        /// </summary>
        private bool guideSkill { get { return recordStateModel.GetGuideEnable("fisrt_guide_danceMove"); } }

        protected override void OnRegister()
        {
            base.OnRegister();

            // Runs before InitLoackStatus at the end of this method, so the lock flags it rewrites
            // are in place when the lock state is first computed.
            SetLockInfoData();
            recordScale = targetMoveObj.transform.localScale;
            rvFlurryValue += targetAnimIndex.ToString();
            // The tile's parent must contain a child named image_hand, or the .gameObject access
            // throws.
            tipHand = transform.parent.FindChild("image_hand").gameObject;
            tipHand.SetActive(false);

            if (getFreeObj != null)
            {
                getFreeObj.SetActive(true);
                getFreeObj.GetComponent<Image>().SetNativeSize();
            }

            // Falls back to the first ScrollRect found under the grandparent when the tile is not
            // itself inside one.
            scrollRect = GetComponentInParent<ScrollRect>();
            if (scrollRect == null)
            {
                scrollRect = transform.parent.parent.GetComponentInChildren<ScrollRect>();
            }

            // Used to convert pointer positions to world space while dragging and passed to the
            // drop check in OnEndDrag.
            uiCamera = GetComponentInParent<Camera>();
            targetRecordParent = targetMoveObj.transform.parent.gameObject;
            mLockekObj.SetActive(false);
            selectEffectObj.SetActive(true);

            gameData.showSkillItemTipByDisSignal.AddListener(onShowSkillTipByDis);

            gameData.showSkillItemTipSignal.AddListener(onShowSkillItemTip);

            gameData.curDanceSkillSelectSignal.AddListener(ProcessSkillButtonClickEvent);

            // Both refresh signals re-run the lock computation; RewardResultEvent dispatches
            // refreshRvSignal after an ad result.
            refreshRvSignal.AddListener(InitLoackStatus);
            refreshSignal.AddListener(InitLoackStatus);
            InitLoackStatus();
        }

        private void SetLockInfoData()
        {
            // Outside the default version, indexes up to 3 are always free and every higher index
            // is unlocked by rewarded ad; the default version keeps the inspector values.
            if (!mGameData.IsDefaultVersion)
            {
                if (targetAnimIndex <= 3)
                {
                    neverLocked = true;
                    useRankLock = false;
                    useRvLock = false;
                }
                else
                {
                    neverLocked = false;
                    useRankLock = false;
                    useRvLock = true;
                }
            }
        }

        /// <summary>
        /// Removes every listener that OnRegister added; the RewardResultEvent listener is added
        /// per ad request and removed in its own handler.
        /// </summary>
        protected override void OnUnRegister()
        {
            getFreeEffect = null;
            getFreeObj = null;
            getFreeEffect = null;
            gameData.curDanceSkillSelectSignal.RemoveListener(ProcessSkillButtonClickEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            refreshSignal.RemoveListener(InitLoackStatus);
            gameData.showSkillItemTipSignal.RemoveListener(onShowSkillItemTip);
            gameData.showSkillItemTipByDisSignal.RemoveListener(onShowSkillTipByDis);
            base.OnUnRegister();
        }

        #region IPointerDownHandler implementation
        public void OnPointerDown(PointerEventData eventData)
        {
            // Computed lazily on the first press as screen pixels per canvas unit; a
            // 2732-pixel-wide screen with a 1366-unit canvas gives 2.
            if (gameData.ScreenUIFactor == 0f)
            {
                CanvasScaler cs =  GetComponentInParent<CanvasScaler>();
                gameData.ScreenUIFactor = Screen.width / cs.GetComponent<RectTransform>().GetWidth();
            }
            // Records 0 if the teach step was active at this press and 1 otherwise, then clears
            // the flag.
            teachStep = gameData.IsTeachStep ? 0 : 1;
            gameData.IsTeachStep = false;
            GetComponent<Image>().raycastTarget = false;
            if(imageShield != null)
            {
                imageShield.SetActive(true);
            }
            CCSound.Play(GameAudioType.Button_Normal);
            // A locked tile still plays the sound and shows the shield, but does not advance the
            // guide.
            if (isLocked)
            {
                return;
            }
            // Dispatching -1 hides the hand on every tile whose index is not -1, since
            // onShowSkillItemTip shows it only on an exact index match.
            if (guideSkill)
            {
                gameData.showSkillItemTipSignal.Dispatch(-1);
                recordStateModel.SetGuideFinished("fisrt_guide_danceMove");
            }
        }
        #endregion

        #region IPointerUpHandler implementation
        public void OnPointerUp(PointerEventData eventData)
        {
            if(imageShield != null)
            {
                imageShield.SetActive(false);
            }
            // A drag consumes the release, so scrolling or dropping never also counts as a click.
            if (draged)
            {
                draged = false;
                return;
            }
            if (isLocked)
            {
                // Priority order: rewarded ad when the RV lock applies and an ad is ready, then
                // rank lock, then store or purchase; an RV-locked tile with no ad ready falls
                // through to the last branch.
                if (useRvLock && mIsRvReady)
                {
                    CCFlurry.RewardedVideosClicked(rvFlurryValue);
                    // Added for each request and removed by RewardResultEvent once a result for
                    // this tile's key arrives.
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    GameElementData pData = new GameElementData(GameElementType.State, rvFlurryValue, 0);
                    requestRvSignal.Dispatch(pData);
                }
                else if (useRankLock && rankLock)
                {
                    if (GameData.Instance.IsDefaultVersion)
                    {
                        MiniStoreManager.MiniType = CCMiniStoreType.DanceMove;
                        mainController.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
                        MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
                    }
                }
                else
                {
                    // -------------  >_<                    ------
                    // -------------       Go To Store       ------
                    // -------------  ^_^                    ------
                    if (GameData.Instance.IsDefaultVersion)
                    {
                        MiniStoreManager.MiniType = CCMiniStoreType.DanceMove;
                        MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
                        GameMainController.Instance.ShowPopup(PlayerKey.Store_MiniStore, IModalMaskType.NonMasked);
                    }
                    else
                    {
                        GameMainController.Instance.BuyFullVersion(null);
                    }
                }
            }
            else
            {
                // A tile that can be locked is unlocked here, so the code records whether the
                // dance used an RV unlock or a purchase.
                if (!neverLocked)
                {
                    if (useRvLock)
                    {
                        PartyData.Instance.UseRvInDance = true;
                    }
                    else
                    {
                        PartyData.Instance.UseIapInDance = true;
                    }
                }
                // The selection signal fires first so every tile updates its highlight; the index
                // is stored before curDanceShowAnimSignal, which is dispatched with it.
                gameData.curDanceSkillSelectSignal.Dispatch(targetAnimIndex);
                gameData.curDanceSkillIndex = targetAnimIndex;
                gameData.CheckDanceListItemInitDisByPress(targetMoveObj.transform, GetComponent<Image>().sprite.texture, targetAnimIndex, isAdvanced);
                gameData.curDanceShowAnimSignal.Dispatch(gameData.curDanceSkillIndex);
                gameData.IsTeachStep = false;

                if (neverLocked)
                {
                    CCFlurry.Count("RV_Category_Free_Item_Clicked", 
                        new object[]{ 
                        "clicked", 
                        rvFlurryValue });
                }
            }
        }
        #endregion

        #region IBeginDragHandler implementation
        /// <summary>
        /// Setting draged here makes the following OnPointerUp return without selecting.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            draged = true;
            startDragPos = eventData.position;
            startTime = Time.time;
            dragDir = DragDirection.None;
            // Re-reads the canvas and grid widths at each drag start, before SetScrollData uses
            // them.
            InitUiData();
            if (guideSkill)
            {
                gameData.showSkillItemTipSignal.Dispatch(-1);
                recordStateModel.SetGuideFinished("fisrt_guide_danceMove");
            }
        }
        #endregion

        #region IDragHandler implementation
        public void OnDrag(PointerEventData eventData)
        {
            switch (dragDir)
            {
                case DragDirection.None:
                    Vector2 dragAmount = eventData.position - startDragPos;
                    // A squared distance of 4 means the pointer must move more than 2 pixels
                    // before a direction is chosen.
                    if (Vector2.SqrMagnitude(dragAmount) > 4f)
                    {
                        // Uses absolute components, so the angle is 0 to 90 whatever the drag
                        // sign; a drag of (3,4) gives about 53 degrees and goes vertical, while
                        // (4,3) gives about 37 degrees and goes horizontal.
                        float dragRadin = Mathf.Atan2(Mathf.Abs(dragAmount.y), Mathf.Abs(dragAmount.x)) * Mathf.Rad2Deg;
                        dragDir = dragRadin > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
                        // Clamped while dragging; OnEndDrag restores Elastic.
                        scrollRect.movementType = ScrollRect.MovementType.Clamped;
                        // Locked tiles can only scroll the list and are never lifted out.
                        if(isLocked)
                        {
                            dragDir = DragDirection.Horizontal;
                        }
                        if (dragDir == DragDirection.Vertical)
                        {
                            if (useScale)
                            {
                                targetMoveObj.transform.localScale = targetScale;
                            }
                            // Moving the object under targetDragParent detaches it from its tile
                            // until MoveTargetObj resets it.
                            targetMoveObj.transform.SetParent(targetDragParent.transform);
                        }
                    }
                    break;
                case DragDirection.Horizontal:
                    // The event that decides the direction moves nothing; only later drag events
                    // scroll or move.
                    SetScrollData(eventData);
                    break;
                case DragDirection.Vertical:
                    MoveTargetObj(eventData.position);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region IEndDragHandler implementation
        public void OnEndDrag(PointerEventData eventData)
        {
            // On a vertical drop, PartyData checks where the lifted object landed before the
            // design-over signal fires.
            if (dragDir == DragDirection.Vertical)
            {
                gameData.CheckDanceListItemInitDis(uiCamera, targetMoveObj.transform, GetComponent<Image>().sprite.texture, targetAnimIndex, isAdvanced);
                gameData.checkDesignDanceOverSignal.Dispatch();
            }
            else if (dragDir == DragDirection.Horizontal)
            {
                // Fling speed is total displacement over elapsed drag time; 300 pixels over 0.5
                // seconds gives 600 pixels per second.
                scrollRect.velocity = ((eventData.position - startDragPos) / (Time.time - startTime)) * 1f;
            }
            dragDir = DragDirection.None;
            scrollRect.movementType = ScrollRect.MovementType.Elastic;
            // Runs after every drag, so even a horizontal drag leaves targetMoveObj under its
            // original parent at local origin.
            MoveTargetObj(eventData.position, true);
            if (useScale)
            {
                targetMoveObj.transform.localScale = recordScale;
            }
            gameData.showDanceStepTipSignal.Dispatch(DanceStep.DesignDance);
        }
        #endregion

        /// <summary>
        /// In the non-reset path the world point is applied first, then offSetPos is added through
        /// TransformPoint, so the offset follows the object's own rotation and scale, including
        /// targetScale during a drag.
        /// </summary>
        private void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
        {
            if (pReset)
            {
                targetMoveObj.transform.SetParent(targetRecordParent.transform);
                targetMoveObj.transform.localPosition = Vector3.zero;
                return;
            }
            Vector3 pos = uiCamera.ScreenToWorldPoint(pScreenPos);
            targetMoveObj.transform.position = pos;
            targetMoveObj.transform.position = targetMoveObj.transform.TransformPoint(offSetPos);
        }

        private void SetScrollData(PointerEventData eventData)
        {
            // The pixel delta becomes a fraction of screen width, then canvas units, then a share
            // of the scrollable extent (grid minus canvas); 20 pixels on a 1366-pixel screen with
            // a 1366 canvas and a 2732 grid gives about 0.0146. It is subtracted so dragging right
            // moves the content right.
            float moveNum = (eventData.delta.x / Screen.width * uiCanvasScalerWith / (uiGridWith - uiCanvasScalerWith));
            scrollRect.horizontalNormalizedPosition -= moveNum;
        }

        private void InitUiData()
        {
            uiCanvasScalerWith = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetWidth();
            // Uses the same grandparent fallback as the ScrollRect lookup in OnRegister.
            if (GetComponentInParent<GridLayoutGroup>() == null)
            {
                uiGridWith = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
            }
            else
            {
                uiGridWith = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
            }
        }

        #region Event
        
        /// <summary>
        /// Hides every lock visual first, then decides the base lock. Outside the default version,
        /// a tile that is not never-locked stays locked only while NoAds is not purchased and
        /// BTypeComplete is false. The RV or rank rule can then lift the lock.
        /// </summary>
        private void InitLoackStatus()
        {
            if (mLockekObj != null)
            {
                mLockekObj.SetActive(false);
            }
            if (getFreeObj != null)
            {
                getFreeObj.SetActive(false);
            }
            if (rankLockUI != null)
            {
                rankLockUI.SetActive(false);
            }
            if(neverLocked)
            {
                isLocked = false;
            }
            else if (mGameData.IsDefaultVersion)
            {
                isLocked = neverLocked ? false : !storeData.IsPurchased(GameProductID.DanceMoves);
            }
            else 
            {
                isLocked = neverLocked ? false : !storeData.IsPurchased(GameProductID.NoAds);
				if (isLocked)
				{
					isLocked = !mGameData.BTypeComplete;
				}
            }
            if (isLocked)
            {
                if (useRvLock)
                {
                    // A temp release for this tile's key, which RewardResultEvent adds after a
                    // successful ad, lifts the RV lock.
                    isLocked = !mGameData.IsTempReleased(rvFlurryValue);
                    if (isLocked)
                    {
                        mIsRvReady = rewardedAds.IsAdReady();
                        // A NoAds purchase withholds the ad offer, so the lock icon shows instead
                        // of the get-free badge.
                        if (storeData.IsPurchased(GameProductID.NoAds))
                        {
                            mIsRvReady = false;
                        }
                        if (mLockekObj != null)
                        {
                            mLockekObj.SetActive(!mIsRvReady);
                        }
                        if (getFreeObj != null)
                        {
                            getFreeObj.SetActive(mIsRvReady);
                        }
                        if (mIsRvReady)
                        {
                            CCFlurry.RewardedVideosImpression(rvFlurryValue);
                        }
                        else
                        {
                            CCFlurry.RewardedVideosNotImpression(rvFlurryValue);
                        }
                    }
                }
                else if (useRankLock)
                {
                    if (rankLockUI != null)
                    {
                        rankLockUI.SetActive(rankLock);
                        // The badge sprite comes from Resources by level, so level 3 loads
                        // "league3"; it is placed 45 units below the tile centre.
                        Sprite sp = Resources.Load<Sprite>("league" + rankLockLevel.ToString());
                        rankLockUI.GetComponent<Image>().sprite = sp;
                        rankLockUI.GetComponent<Image>().SetNativeSize();
                        rankLockUI.transform.localPosition = Vector3.down * 45f;
                    }
                    isLocked = rankLock;
                }
                else
                {
                    if (mLockekObj != null)
                    {
                        mLockekObj.SetActive(true);
                    }
                }
            }
        }

        private void RewardResultEvent(bool pResult, GameElementData pData)
        {
            // Returning here keeps the listener attached, so this tile still receives its own
            // result later.
            if (pData.key != rvFlurryValue)
            {
                // ------ 该回调不是本方块的 ------ 
                return;
            }
            if (pResult)
            {
                // ------ 领取成功则播放领取动画 ------
                if (getFreeEffect != null)
                {
                    GameObject pGO = Instantiate(getFreeEffect);
                    pGO.transform.SetParent(transform);
                    pGO.transform.localPosition = Vector3.zero;
                    pGO.transform.localEulerAngles = Vector3.zero;
                    pGO.transform.localScale = new Vector3(160f, 130f, 1f);
                }

                // Recording the release makes the InitLoackStatus run triggered just below unlock
                // this tile.
                mGameData.AddTempRelease(rvFlurryValue);
            }
            // Fires whether or not the ad succeeded, so every subscribed tile recomputes its lock
            // and ad badge.
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }
        #endregion

        #region ButtonClick
        /// <summary>
        /// Every tile receives every selection; only the matching tile starts the effect, and only
        /// if its previous effect has finished.
        /// </summary>
        private void ProcessSkillButtonClickEvent(int pTargetIndex)
        {
            isSelected = targetAnimIndex == pTargetIndex;
            if (isSelected && !processSelectEffect)
            {
                StartCoroutine(ShowSelectEffect());
            }
            processSelectEffect = isSelected;
            // A deselected tile has its fill cleared at once, while a selected tile keeps the fill
            // its coroutine is animating.
            selectEffectObj.GetComponent<Image>().fillAmount = processSelectEffect ? selectEffectObj.GetComponent<Image>().fillAmount : 0f;
        }

        private bool processSelectEffect = false;
        /// <summary>
        /// Drains the fill from 1 to 0 at 1/5.5 per second, about 5.5 seconds; the clamp guarantees
        /// the loop ends at exactly 0.
        /// </summary>
        private IEnumerator ShowSelectEffect()
        {
            processSelectEffect = true;
            selectEffectObj.GetComponent<Image>().fillAmount = 1f;
            while (selectEffectObj.GetComponent<Image>().fillAmount > 0f)
            {
                float pFillAmount = selectEffectObj.GetComponent<Image>().fillAmount;
                pFillAmount -= Time.deltaTime * (1F / 5.5f);
                pFillAmount = Mathf.Clamp(pFillAmount, 0f, 1f);
                selectEffectObj.GetComponent<Image>().fillAmount = pFillAmount;
                yield return new WaitForEndOfFrame();
            }
            // Clearing the flag lets a later selection of this tile restart the effect.
            processSelectEffect = false;
            yield break;
        }
        #endregion

        #region Teach
        private int teachStep;
        private void onShowSkillItemTip(int pIndex)
        {
            if (targetAnimIndex != pIndex)
            {
                tipHand.SetActive(false);
                return;
            }
            tipHand.SetActive(true);
        }

        /// <summary>
        /// Shows this tile's hand when the given transform lies within 50 local units horizontally;
        /// dispatching the index lets every other tile hide its hand.
        /// </summary>
        private void onShowSkillTipByDis(Transform pTrans)
        {
            if (Mathf.Abs(transform.InverseTransformPoint(pTrans.position).x) < 50f)
            {
                gameData.showSkillItemTipSignal.Dispatch(targetAnimIndex);
            }
        }
        #endregion

        /// <summary>
        /// Drag start time and position, used by OnEndDrag to compute the fling velocity.
        /// </summary>
        private float startTime;
        private bool draged;
        private Vector2 startDragPos = Vector2.zero;
    }
}
