using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The game's state for the running session, one instance (Instance) that GameContext binds as a
    /// value: the current and last scene, each scene's progress, the star values of scene items,
    /// items released for this session by a rewarded video, the A/B group, the scenes counted for
    /// the rate-us prompt and the characters' animation clips. The bride's name and fans and the
    /// recorded group are kept in the records (recordStateModel).
    /// </summary>
    public class GameData
    {
        private static GameData _this;

        public static GameData Instance
        {
            get
            {
                if (_this == null)
                {
                    _this = new GameData();
                }
                return _this;
            }
        }

        /// <summary>
        /// Test mode opens test purchases and the cover page's store button; it is always off.
        /// </summary>
        public static bool TestMode
        {
            get { return false; }
        }

        /// <summary>
        /// The character being dressed, as CCCharacterManager last selected it.
        /// </summary>
        public static GameCharacterID CurCharaterID { get; set; }

        /// <summary>
        /// Name the bride gets until the player names her.
        /// </summary>
        public const string DefaultCharacterName = "Bride";

        /// <summary>
        /// Distinct unlocked play scenes needed before the map may show the rate-us popup.
        /// </summary>
        public const int RateusSceneLimit = 3;

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        public GameData()
        {
            CurCharaterID = GameCharacterID.Girl;
            InitAnimationData();
            InitSceneStars();
        }

        /// <summary>
        /// Starts the session: clears what a session keeps in memory and, on the first launch, writes
        /// the bride's default name and fans into the records.
        /// </summary>
        public void Init()
        {
            m_SceneProcessData.Clear();
            m_TempReleases.Clear();
            m_RateusSceneList.Clear();
            m_RateusShowed = false;
            canRotate = true;

            if (recordStateModel != null)
            {
                if (!recordStateModel.HasKey(PlayerKey.CharacterName))
                {
                    recordStateModel.SetData(PlayerKey.CharacterName, DefaultCharacterName);
                }
                if (!recordStateModel.HasKey(PlayerKey.CharacterFans))
                {
                    recordStateModel.SetData(PlayerKey.CharacterFans, 0);
                }
            }
            Debug.Log("GameData Init: new install " + AppIsNewInstalled + ", group " + CurGpType + ", scene " + CurSceneID);
        }

        #region Session flags

        /// <summary>
        /// Whether this launch is the first after installing (copied from the records at start).
        /// </summary>
        public bool AppIsNewInstalled { get; set; }

        /// <summary>
        /// False until the player leaves the cover page; only then does the session-start flow run.
        /// </summary>
        public bool ShouldShowSessionStart { get; set; }

        /// <summary>
        /// Whether a drag may turn the scene's character; off while stars are being collected.
        /// </summary>
        public bool canRotate { get; set; }
        #endregion

        #region Scene

        private GameSceneID m_CurSceneID = GameSceneID.CoverPage;
        private GameSceneID m_LastSceneID = GameSceneID.LogoBack;

        /// <summary>
        /// The scene being played. The game starts on the cover page.
        /// </summary>
        public GameSceneID CurSceneID
        {
            get { return m_CurSceneID; }
        }

        /// <summary>
        /// The scene played before CurSceneID; LogoBack for the first scene of a launch.
        /// </summary>
        public GameSceneID lastSceneId
        {
            get { return m_LastSceneID; }
        }

        /// <summary>
        /// Called by the scene switch before the target scene loads: the current scene becomes the
        /// last one.
        /// </summary>
        public void SetCurSceneID(GameSceneID enterSceneID)
        {
            m_LastSceneID = m_CurSceneID;
            m_CurSceneID = enterSceneID;
        }
        #endregion

        #region Scene process

        private Dictionary<GameSceneID, SceneProcessData> m_SceneProcessData = new Dictionary<GameSceneID, SceneProcessData>();

        /// <summary>
        /// The scene's progress for this session, made empty on first use. The progress bar reads it
        /// when the scene starts and writes it when the scene ends, so a scene left half done
        /// continues where it stopped.
        /// </summary>
        public SceneProcessData GetSceneProcessData(GameSceneID sceneID)
        {
            SceneProcessData data;
            if (!m_SceneProcessData.TryGetValue(sceneID, out data))
            {
                data = new SceneProcessData(sceneID);
                m_SceneProcessData.Add(sceneID, data);
            }
            return data;
        }

        /// <summary>
        /// Called when a scene ends, after its progress is saved: drops the progress of scenes that
        /// have none left (a completed bar saves as empty), so they start afresh. Scenes left half
        /// done keep theirs.
        /// </summary>
        public void ClearSceneProcessData()
        {
            List<GameSceneID> emptyScenes = new List<GameSceneID>();
            foreach (KeyValuePair<GameSceneID, SceneProcessData> item in m_SceneProcessData)
            {
                if (item.Value.SceneValue <= 0 && item.Value.SceneValue_Unpick <= 0)
                {
                    emptyScenes.Add(item.Key);
                }
            }
            foreach (GameSceneID id in emptyScenes)
            {
                m_SceneProcessData.Remove(id);
            }
        }

        /// <summary>
        /// Whether the item is completed in the current scene's progress.
        /// </summary>
        public bool GetCurSceneItemFinish(GameItemID itemID)
        {
            return GetSceneProcessData(CurSceneID).IsItemCompleted(itemID);
        }
        #endregion

        #region Scene stars

        private Dictionary<GameSceneID, List<SceneStarValue>> m_SceneStars = new Dictionary<GameSceneID, List<SceneStarValue>>();

        /// <summary>
        /// Progress each scene's items give: a free item or step gives a Released value, an item
        /// unlocked by a video or a purchase an RV value. The bar holds 100, so a dress-up needs
        /// about ten items and the eight spa treatments or the hair salon's steps fill it.
        /// </summary>
        private void InitSceneStars()
        {
            AddSceneStar(GameSceneID.Dress, new SceneStarValue(SceneStarState.Released, 8, 10, 12));
            AddSceneStar(GameSceneID.Dress, new SceneStarValue(SceneStarState.RV, 18, 20, 22));
            AddSceneStar(GameSceneID.Spa, new SceneStarValue(SceneStarState.Released, 13));
            AddSceneStar(GameSceneID.HairSalon, new SceneStarValue(SceneStarState.Released, 13));
        }

        private void AddSceneStar(GameSceneID sceneID, SceneStarValue value)
        {
            List<SceneStarValue> values;
            if (!m_SceneStars.TryGetValue(sceneID, out values))
            {
                values = new List<SceneStarValue>();
                m_SceneStars.Add(sceneID, values);
            }
            values.Add(value);
        }

        /// <summary>
        /// Progress one item gives in the scene: one of the scene's values for that state, picked at
        /// random. A scene or state without values gives 0.
        /// </summary>
        public int GetSceneStar(GameSceneID sceneID, SceneStarState state)
        {
            List<SceneStarValue> values;
            if (!m_SceneStars.TryGetValue(sceneID, out values))
            {
                return 0;
            }
            foreach (SceneStarValue value in values)
            {
                if (value.state == state && value.starValue != null && value.starValue.Count > 0)
                {
                    return value.starValue[Random.Range(0, value.starValue.Count)];
                }
            }
            return 0;
        }
        #endregion

        #region Rewarded-video releases

        private List<string> m_TempReleases = new List<string>();

        /// <summary>
        /// Unlocks the item with this rewarded-video key until the releases are cleared. Empty keys
        /// are ignored, so nothing without a key gets unlocked.
        /// </summary>
        public void AddTempRelease(string rvKey)
        {
            if (string.IsNullOrEmpty(rvKey) || m_TempReleases.Contains(rvKey))
            {
                return;
            }
            m_TempReleases.Add(rvKey);
        }

        public bool IsTempReleased(string rvKey)
        {
            if (string.IsNullOrEmpty(rvKey))
            {
                return false;
            }
            return m_TempReleases.Contains(rvKey);
        }

        /// <summary>
        /// An item's key is its name.
        /// </summary>
        public bool IsTempReleased(GameItemID itemID)
        {
            return IsTempReleased(itemID.ToString());
        }

        /// <summary>
        /// Locks again everything a rewarded video unlocked: after five minutes away from the app,
        /// and in the non-default version whenever a scene opens.
        /// </summary>
        public void ClearRvRelease()
        {
            m_TempReleases.Clear();
        }
        #endregion

        #region Items

        /// <summary>
        /// Products that unlock an item. No GameItemID is declared in this build, so the table is
        /// empty and every item is free.
        /// </summary>
        private Dictionary<GameItemID, GameProductID> m_ItemProductIDs = new Dictionary<GameItemID, GameProductID>();

        /// <summary>
        /// The product that unlocks the item; None for a free item.
        /// </summary>
        public GameProductID GetItemPruductID(GameItemID itemID)
        {
            GameProductID productID;
            if (m_ItemProductIDs.TryGetValue(itemID, out productID))
            {
                return productID;
            }
            return GameProductID.None;
        }

        /// <summary>
        /// How many of the item the player holds, from the records ("GameItem_Count_" + key); 0 when
        /// none was recorded.
        /// </summary>
        public int GetItemCount(string itemKey)
        {
            if (recordStateModel == null)
            {
                return 0;
            }
            return recordStateModel.GetInt(string.Format("{0}_{1}", PlayerKey.GameItem_Count, itemKey));
        }

        /// <summary>
        /// Sprite of a dress colour button: the item's icon in that colour.
        /// </summary>
        public string ChangeColorBtnSpriteName(CCDressItemData data, int colorIndex)
        {
            // CCDressItemData is a struct: data is the caller's copy, so the caller's item keeps its colour.
            data.colorIndex = colorIndex;
            return data.GetDressIconPath(string.Empty);
        }
        #endregion

        #region A/B group

        private GPType m_CurGpType = GPType.Default;

        /// <summary>
        /// The A/B test group; Default until a group is known. Setting A or B records it, so the
        /// next launch starts in that group before the remote configuration arrives.
        /// </summary>
        public GPType CurGpType
        {
            get { return m_CurGpType; }
            set
            {
                m_CurGpType = value;
                if (recordStateModel != null && (value == GPType.A || value == GPType.B))
                {
                    recordStateModel.SetData(PlayerKey.GP_Type, value.ToString());
                }
            }
        }

        /// <summary>
        /// The recorded group ("A" or "B") into lp_type; false, leaving lp_type as it was, when no
        /// group is recorded.
        /// </summary>
        public bool GetRecordGpType(ref string lp_type)
        {
            if (recordStateModel == null || !recordStateModel.HasKey(PlayerKey.GP_Type))
            {
                return false;
            }
            string recordType = recordStateModel.GetString(PlayerKey.GP_Type);
            if (string.IsNullOrEmpty(recordType))
            {
                return false;
            }
            lp_type = recordType;
            return true;
        }

        /// <summary>
        /// Group B plays the non-default version: one full-version offer, scenes open, items behind
        /// rewarded videos. Group A and the default group play the default version.
        /// </summary>
        public bool IsDefaultVersion
        {
            get { return CurGpType != GPType.B; }
        }

        /// <summary>
        /// Whether the non-default version's complete (full) version is owned, which unlocks every
        /// item there. The purchase checks of StoreData decide; false before the store is ready.
        /// </summary>
        public bool BTypeComplete
        {
            get
            {
                if (StoreData.Instance == null)
                {
                    return false;
                }
                return StoreData.Instance.IsPurchased(GameProductID.FullVersion_b);
            }
        }
        #endregion

        #region Rate us

        private List<GameSceneID> m_RateusSceneList = new List<GameSceneID>();
        private bool m_RateusShowed = false;

        /// <summary>
        /// Counts an unlocked scene the player entered this session. The map and the cover page are
        /// not play scenes and are not counted; each scene counts once.
        /// </summary>
        public void AddRateusSceneList(GameSceneID sceneID)
        {
            if (sceneID == GameSceneID.None || sceneID == GameSceneID.LogoBack ||
                sceneID == GameSceneID.CoverPage || sceneID == GameSceneID.Map)
            {
                return;
            }
            if (!m_RateusSceneList.Contains(sceneID))
            {
                m_RateusSceneList.Add(sceneID);
            }
        }

        /// <summary>
        /// True once per session, when the player has entered RateusSceneLimit unlocked play scenes:
        /// the map then shows the rate-us popup. Later calls in the session return false.
        /// </summary>
        public bool FinishRateusShowedLimit()
        {
            if (m_RateusShowed || m_RateusSceneList.Count < RateusSceneLimit)
            {
                return false;
            }
            m_RateusShowed = true;
            return true;
        }
        #endregion

        #region Character

        private string m_CharacterName = DefaultCharacterName;
        private int m_CharacterFans = 0;

        /// <summary>
        /// The bride's name, kept in the records.
        /// </summary>
        public string CharacterName
        {
            get
            {
                if (recordStateModel != null && recordStateModel.HasKey(PlayerKey.CharacterName))
                {
                    return recordStateModel.GetString(PlayerKey.CharacterName);
                }
                return m_CharacterName;
            }
            set
            {
                m_CharacterName = value;
                if (recordStateModel != null)
                {
                    recordStateModel.SetData(PlayerKey.CharacterName, value);
                }
            }
        }

        /// <summary>
        /// The bride's fans, kept in the records; parties and achievements add to them.
        /// </summary>
        public int CharacterFans
        {
            get
            {
                if (recordStateModel != null && recordStateModel.HasKey(PlayerKey.CharacterFans))
                {
                    return recordStateModel.GetInt(PlayerKey.CharacterFans);
                }
                return m_CharacterFans;
            }
            set
            {
                m_CharacterFans = value;
                if (recordStateModel != null)
                {
                    recordStateModel.SetData(PlayerKey.CharacterFans, value);
                }
            }
        }

        /// <summary>
        /// The fans when the map was last left.
        /// </summary>
        public int CharacterLastFans { get; set; }
        #endregion

        #region Animation data

        //Basic
        public CCAnimationData CA_Basic_Standby { get; private set; }
        public CCAnimationData CA_Basic_Pose_01 { get; private set; }
        public CCAnimationData CA_Basic_Pose_02 { get; private set; }
        public CCAnimationData CA_Basic_Pose_03 { get; private set; }
        public CCAnimationData CA_Pose_01 { get; private set; }
        public CCAnimationData CA_Touch { get; private set; }
        public CCAnimationData CA_Hit_Head { get; private set; }
        public CCAnimationData CA_Hit_Foot_L { get; private set; }
        public CCAnimationData CA_Hit_Foot_R { get; private set; }

        //Dress
        public CCAnimationData CA_Dress_Satisfy { get; private set; }
        public CCAnimationData CA_Dress_UnSatisfy { get; private set; }
        public CCAnimationData CA_Dress_Top { get; private set; }
        public CCAnimationData CA_Dress_Bottom { get; private set; }
        public CCAnimationData CA_Dress_Jewelry { get; private set; }
        public CCAnimationData CA_DressBoy_Satisfy { get; private set; }
        public CCAnimationData CA_DressBoy_UnSatisfy { get; private set; }
        public CCAnimationData CA_DressBoy_Top { get; private set; }
        public CCAnimationData CA_DressBoy_Shoe { get; private set; }
        public CCAnimationData CA_Groom_Dress_Standby { get; private set; }

        //Makeup
        public CCAnimationData CA_Makeup_face_standby { get; private set; }
        public CCAnimationData CA_Makeup_face_standby_loop { get; private set; }
        public CCAnimationData CA_Makeup_face_hi { get; private set; }
        public CCAnimationData CA_Makeup_face_see { get; private set; }
        public CCAnimationData CA_Makeup_face_look { get; private set; }
        public CCAnimationData CA_Makeup_face_happylook { get; private set; }
        public CCAnimationData CA_Makeup_face_sing { get; private set; }
        public CCAnimationData CA_Makeup_face_closeeyes { get; private set; }
        public CCAnimationData CA_Makeup_face_openeyes { get; private set; }
        public CCAnimationData CA_Makeup_face_eyeblack_left { get; private set; }
        public CCAnimationData CA_Makeup_face_eyeblack_right { get; private set; }
        public CCAnimationData CA_Face_Still { get; private set; }

        //Spa
        public CCAnimationData CA_Spa_Standby { get; private set; }
        public CCAnimationData CA_Spa_CloseEyes { get; private set; }
        public CCAnimationData CA_Spa_Openeyes { get; private set; }

        //Hair salon
        public CCAnimationData CA_Salon_Standby { get; private set; }
        public CCAnimationData CA_Salon_Look { get; private set; }
        public CCAnimationData CA_Salon_Win { get; private set; }
        public CCAnimationData CA_Salon_Zhaojingzi { get; private set; }
        public CCAnimationData CA_Salon_Zhayanjing { get; private set; }

        //Cover page and cover shoot
        public CCAnimationData CA_Coverpage_transtion { get; private set; }
        public CCAnimationData CA_Dance_001 { get; private set; }
        public CCAnimationData CA_Dance_008 { get; private set; }
        public CCAnimationData CA_Dance_010 { get; private set; }
        public CCAnimationData CA_Photo_StandBy { get; private set; }

        //Party entrance
        public CCAnimationData CA_Entrance_04 { get; private set; }
        public CCAnimationData CA_Entrance_05 { get; private set; }
        public CCAnimationData CA_Entrance_06 { get; private set; }
        public CCAnimationData CA_Entrance_Boy_07 { get; private set; }
        public CCAnimationData CA_Entrance_Girl_07 { get; private set; }
        public CCAnimationData CA_Entrance_Girl_HorseEnter { get; private set; }

        /// <summary>
        /// Each clip is named after its animator state. Clips play once and hold their last frame,
        /// so the scene's animation data can pick the next one when a clip ends; only the makeup
        /// scene's standby loop repeats until it is replaced. Idle clips have "standby" in the name,
        /// which the dress scene looks for before it plays a reaction.
        /// </summary>
        private void InitAnimationData()
        {
            CA_Basic_Standby = Once("basic_standby");
            CA_Basic_Pose_01 = Once("basic_pose_01");
            CA_Basic_Pose_02 = Once("basic_pose_02");
            CA_Basic_Pose_03 = Once("basic_pose_03");
            CA_Pose_01 = Once("pose_01");
            CA_Touch = Once("touch");
            CA_Hit_Head = Once("hit_head");
            CA_Hit_Foot_L = Once("hit_foot_l");
            CA_Hit_Foot_R = Once("hit_foot_r");

            CA_Dress_Satisfy = Once("dress_satisfy");
            CA_Dress_UnSatisfy = Once("dress_unsatisfy");
            CA_Dress_Top = Once("dress_top");
            CA_Dress_Bottom = Once("dress_bottom");
            CA_Dress_Jewelry = Once("dress_jewelry");
            CA_DressBoy_Satisfy = Once("dressboy_satisfy");
            CA_DressBoy_UnSatisfy = Once("dressboy_unsatisfy");
            CA_DressBoy_Top = Once("dressboy_top");
            CA_DressBoy_Shoe = Once("dressboy_shoe");
            CA_Groom_Dress_Standby = Once("groom_dress_standby");

            CA_Makeup_face_standby = Once("makeup_face_standby");
            CA_Makeup_face_standby_loop = Loop("makeup_face_standby_loop");
            CA_Makeup_face_hi = Once("makeup_face_hi");
            CA_Makeup_face_see = Once("makeup_face_see");
            CA_Makeup_face_look = Once("makeup_face_look");
            CA_Makeup_face_happylook = Once("makeup_face_happylook");
            CA_Makeup_face_sing = Once("makeup_face_sing");
            CA_Makeup_face_closeeyes = Once("makeup_face_closeeyes");
            CA_Makeup_face_openeyes = Once("makeup_face_openeyes");
            CA_Makeup_face_eyeblack_left = Once("makeup_face_eyeblack_left");
            CA_Makeup_face_eyeblack_right = Once("makeup_face_eyeblack_right");
            CA_Face_Still = Once("face_still");

            CA_Spa_Standby = Once("spa_standby");
            CA_Spa_CloseEyes = Once("spa_closeeyes");
            CA_Spa_Openeyes = Once("spa_openeyes");

            CA_Salon_Standby = Once("salon_standby");
            CA_Salon_Look = Once("salon_look");
            CA_Salon_Win = Once("salon_win");
            CA_Salon_Zhaojingzi = Once("salon_zhaojingzi");
            CA_Salon_Zhayanjing = Once("salon_zhayanjing");

            CA_Coverpage_transtion = Once("coverpage_transtion");
            CA_Dance_001 = Once("dance_001");
            CA_Dance_008 = Once("dance_008");
            CA_Dance_010 = Once("dance_010");
            CA_Photo_StandBy = Once("photo_standby");

            CA_Entrance_04 = Once("entrance_04");
            CA_Entrance_05 = Once("entrance_05");
            CA_Entrance_06 = Once("entrance_06");
            CA_Entrance_Boy_07 = Once("entrance_boy_07");
            CA_Entrance_Girl_07 = Once("entrance_girl_07");
            CA_Entrance_Girl_HorseEnter = Once("entrance_girl_horseenter");
        }

        private static CCAnimationData Once(string animName)
        {
            return new CCAnimationData(animName, string.Empty, WrapMode.ClampForever);
        }

        private static CCAnimationData Loop(string animName)
        {
            return new CCAnimationData(animName, string.Empty, WrapMode.Loop);
        }
        #endregion
    }
}
