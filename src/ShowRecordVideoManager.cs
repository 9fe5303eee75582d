/*
 * Plays back a recorded dance as a small 3D show: a stage is built under a fresh root, a cloned
 * camera renders it into a render texture shown on a RawImage, and the player can rate it with one
 * to three stars. Either signal leads to InitVideoData, which starts ShowVideoPopupCoro to build
 * the camera, scene models, dance order, timed effects, UI layout and characters, and then
 * StartPlayDance drives the animators, camera path, countdown bar and effects. StopVideoAndBack
 * tears it all down and restores the hidden UI. gameData.isPlayingRecord blocks a second start
 * while a show is up, animIsPlaying and isCameraAnimPlaying end the effect and camera loops, and
 * closeVideo with closeVideoCoroutine lets only one teardown run. The popup closes on a vote once
 * the dance has ended, when the dance ends after a vote, or on the back button.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TabTale;
using LitJson;
using UnityEngine.UI;
using TabTale.Zenmenia;

/// <summary>
/// Also registers itself with the back button service, so HandleBackButtonPress can close a show
/// that is playing.
/// </summary>
public class ShowRecordVideoManager : GameView, IBackButtonListener
{

    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public IBackButtonService backButtonService { get; set; }

    [Inject]
    public GameData mGameData { get; set; }

    public GameObject hideTargetParent;

    public GameObject transitionParent;

    public GameObject showTargetParent;

    public GameObject recordUITip;

    public GameObject grayBg;

    public GameObject shieldBg;

    public GameObject backUIButton;

    public Text randomNameTxt;

    public GameObject startPlayButton;

    public GameObject replayButton;

    public GameObject grayBgImage;

    public GameObject topShieldBg;

    /// <summary>
    /// Star slots whose first child is scaled to one to draw a filled star; ProcessStars indexes
    /// them 0 to 2, so at least three are needed.
    /// </summary>
    public GameObject[] votingStars;

    public GameObject votingTip;

    public Image progressFillBar;

    public Image progressFillBarBg;

    public Text timeText;

    public GameObject bottomLeftAnchor;

    public GameObject bottomRightAnchor;

    public RawImage videoImage;

    /// <summary>
    /// The cloned camera renders into this texture and videoImage displays it; OnUnRegister
    /// releases it.
    /// </summary>
    public RenderTexture videoRenderTexture;

    public GameObject storeUIParent;

    public GameObject videoUIParent;

    /// <summary>
    /// InitVideoTexture centres videoImage with this size as its offsets; 500 by 380 gives
    /// offsetMin (-250, -190) and offsetMax (250, 190).
    /// </summary>
    public Vector2 viewRectSize = new Vector2(500, 380);

    private bool isProcessingFlurry = false;

    public GameObject viewRectPointTrans;
    /// <summary>
    /// StarProcessControl maps these buttons by name, so they must be named VotingStar0,
    /// VotingStar1 and VotingStar2.
    /// </summary>
    [SerializeField]
    CCButton[] StarButtons;
    [SerializeField]
    GameObject VotePanel;
    bool paused;
    /// <summary>
    /// Set by CloseVideoPopup and cleared at the end of StopVideoAndBack, so repeated close
    /// requests during teardown are ignored.
    /// </summary>
    bool closeVideo = false;
    /// <summary>
    /// Cleared when a show is built; StartPlayDance closes the popup at its end only if this is
    /// set.
    /// </summary>
    bool haveVote;
    float voteFinishedTime;
    int voteStars;
    /// <summary>
    /// Root of every object built for one show; destroying it in StopVideoAndBack removes the
    /// stage, camera, characters and effects together.
    /// </summary>
    GameObject environmentParent;
    private bool initVideoData;
    private bool hasPlayed;
    Coroutine ProgressBarCoro;
    private RecordVideoData recordVideoData;
    private Camera mainCamera;
    private GameObject cameraAnimParent;
    private List<CCCharacterControl> CrewCharacterControl;
    private CCCharacterControl mainGirlCharacter;
    private CCCharacterControl mainBoyCharacter;
    private GameObject curCurtainParent;
    private GameObject curMusicParent;
    private bool isProcessDance;
    private GameObject curSceneLight;
    /// <summary>
    /// Dance indices from animOrderIndex with negative entries dropped; StartPlayDance plays up to
    /// the first three.
    /// </summary>
    private List<int> animIndexList;
    private List<RecordEffectData> effectDataList;
    private Transform roseParticle;
    private bool hasAddMakeupData;
    private Coroutine playDanceCoro;
    /// <summary>
    /// True while the dance runs; it keeps StartPlayDanceEffect ticking, and when false a star tap
    /// closes the popup at once.
    /// </summary>
    private bool animIsPlaying = false;
    /// <summary>
    /// Keeps StartPlayCameraAnim copying the animated camera pose each frame until it turns false.
    /// </summary>
    bool isCameraAnimPlaying;



    /// <summary>
    /// The singleton PartyData, which is separate from the injected mGameData field.
    /// </summary>
    public PartyData gameData
    {
        get
        {
            return PartyData.Instance;
        }
    }

    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; } //处理派对流程

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public StoreData storeData { get; set; }


    /// <summary>
    /// Count of 0.1 second ticks since the dance began, compared with each effect's timeIndex.
    /// </summary>
    int timeRecord = 0;
    /// <summary>
    /// Effects spawned in the current show, keyed as "effect_{category}_{index}" or "Light", so an
    /// effect is not spawned twice and the light is replaced.
    /// </summary>
    Dictionary<string, GameObject> showEffectDic;
    Coroutine closeVideoCoroutine;
    private bool isPlayingVideo;
    /// <summary>
    /// Once this flag is true in recordStateModel, votingTip is no longer shown at the start of a
    /// dance.
    /// </summary>
    private string GuideKey = "GUIDE_KEY";


    public bool isTheraterVideo = true;

    bool votingFinished = true;

    /// <summary>
    /// Seconds left on the countdown; StartProgressBar resets it to 16, and StartPlayDance reads it
    /// to set how long the dance lasts.
    /// </summary>
    private int totalTime = 15;

    /// <summary>
    /// Subscribes to both playback signals and the back button, which OnUnRegister undoes. Scale
    /// zero is the way panels are hidden throughout this class.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.playRecordVideoSignal.AddListener(StartInitVideoData);
        gameData.playRecordVideoByVideoDataSignal.AddListener(InitVideoData);
        SubscribeToBackButtonEvent();



        if (shieldBg != null)
        {
            shieldBg.transform.localScale = Vector3.zero;
        }
        if (showTargetParent != null)
        {
            showTargetParent.transform.localScale = Vector3.zero;
        }
        votingTip.SetActive(false);
        foreach (CCButton button in StarButtons)
        {
            button.onClick = StarProcessControl;
        }


        // Created here because OnItemClick, StartPlayDanceEffect and OnUnRegister all use it
        // without a null check.
        showEffectDic = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// Undoes OnRegister. Clearing curRandomVideoData means the next random request builds new data
    /// instead of reusing the cached set.
    /// </summary>
    protected override void OnUnRegister()
    {
        hideTargetParent = null;
        transitionParent = null;
        showTargetParent = null;
        recordUITip = null;
        grayBg = null;
        gameData.curRandomVideoData = null;
        showEffectDic.Clear();

        UnSubscribeFromBackButtonEvent();
        gameData.playRecordVideoSignal.RemoveListener(StartInitVideoData);
        gameData.playRecordVideoByVideoDataSignal.RemoveListener(InitVideoData);


        // Releases the render texture's GPU memory; the field is then nulled, so this view cannot
        // show another show afterwards.
        videoRenderTexture.Release();
        videoRenderTexture = null;


        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        base.OnUnRegister();
    }

    /// <summary>
    /// Turns the button name into a star count of one to three; any other name does nothing.
    /// </summary>
    void StarProcessControl(CCButton button)
    {
        string buttonName = button.name;

        switch (buttonName)
        {
            case "VotingStar0":
                ProcessStars(1, true);
                break;
            case "VotingStar1":
                ProcessStars(2, true);
                break;
            case "VotingStar2":
                ProcessStars(3, true);
                break;
        }
    }

    /// <summary>
    /// Starts StopVideoAndBack at most once. Both the closeVideo latch and the stored coroutine
    /// must be clear for a new teardown to begin.
    /// </summary>
    public void CloseVideoPopup()
    {
        if (closeVideo == false)
        {
            closeVideo = true;
            if (closeVideoCoroutine == null)
                closeVideoCoroutine = StartCoroutine(StopVideoAndBack());
        }
    }

    /// <summary>
    /// pTapedIndex is the number of stars to fill, so 0 clears them all. For example, tapping
    /// VotingStar1 passes 2, which shows the fill of stars 0 and 1 and hides star 2. With
    /// pIsClicked false it only redraws the stars, as ShowVideoPopupCoro does with 0.
    /// </summary>
    void ProcessStars(int pTapedIndex, bool pIsClicked = false)
    {
        if (pIsClicked)
        {

            if (!haveVote) // first vote
            {
                voteFinishedTime = Time.time + 3f;
            }
            haveVote = true;
            voteStars = pTapedIndex;

            votingFinished = true;

            if (!gameData.isPlayingRecord)
            {
                topShieldBg.transform.localScale = Vector3.one;
            }

            // If the dance has already ended, a vote closes right away; if it is still running,
            // StartPlayDance closes the popup at its end because haveVote is now set.
            if (!animIsPlaying) // after dance end, can close video
            {
                CloseVideoPopup();
            }


            // The first vote marks the voting guide as seen, so votingTip stays hidden on later
            // shows.
            if (!recordStateModel.GetBool(GuideKey))
            {
                recordStateModel.SetData(GuideKey, true);
            }
        }

        votingTip.SetActive(false);

        // pTapedIndex must not be larger than the number of votingStars, or the second loop goes
        // past the array.
        for (int i = 0; i < 3; i++)
        {
            votingStars[i].transform.GetChild(0).localScale = Vector3.zero;
        }
        for (int i = 0; i < pTapedIndex; i++)
        {
            votingStars[i].transform.GetChild(0).localScale = Vector3.one;
        }
    }

    /// <summary>
    /// For a recorded show pName is JSON parsed into RecordVideoData; for a random show the cached
    /// random data is reused if present.
    /// </summary>
    private void StartInitVideoData(string pName, bool isRandomVideo)
    {
        if( isRandomVideo )
        {
            CreateRandomVideoData();
        }
        else
        {
            recordVideoData = JsonMapper.ToObject<RecordVideoData>(pName);
        }
        
        InitVideoData(recordVideoData);
    }

    /// <summary>
    /// Returns at once while a show is already up, so a second request cannot rebuild the stage.
    /// Otherwise it tells listeners that playback started, pauses the music layer, sizes the video
    /// image, sets the credit label, hides the caller's UI and starts the build coroutine.
    /// </summary>
    private void InitVideoData(RecordVideoData data)
    {
        if(gameData.isPlayingRecord)
        {
            return;
        }

        transitionParent.transform.localScale = Vector3.one;
        gameData.processRecordVideoSignal.Dispatch(true);
        

        gameData.isPlayingRecord = true;
        soundManager.PauseSoundLayer(SoundLayer.Music);



        if (videoImage != null)
        {
            InitVideoTexture();
        }

        recordVideoData = data;


        // Falls back to a random player name when the data has none, and the player's own
        // recordings are credited to the player's character name.
        string showName = !string.IsNullOrEmpty(data.showName) ? data.showName : PartyData.Instance.GetRandomPlayerName();
        if (data.isMy == true)
            showName = mGameData.CharacterName; 
        randomNameTxt.text = string.Format("{0}{1}",GameLocalization.Get("txt_vote_video_clip_by"), showName);

        if (hideTargetParent != null)
        {
            hideTargetParent.transform.localScale = Vector3.zero;
        }
        if (grayBg != null)
        {
            grayBg.transform.localScale = Vector3.zero;
        }

        gameData.isPlayingRecord = true;
        StartCoroutine(ShowVideoPopupCoro());
    }

    /// <summary>
    /// Sizes the RawImage and crops uvRect so the texture fills it without stretching. For a
    /// 1024x768 texture in a 500x380 rect, 0.75 is not greater than 0.76, so the else branch gives
    /// height 380 / 768 * 1024 = 506.7, uvRect.width = 500 / 506.7 = 0.987 and x = 0.0066, a small
    /// trim on each side.
    /// </summary>
    private void InitVideoTexture()
    {
        videoImage.GetComponent<RectTransform>().offsetMin = new Vector2(-viewRectSize.x * 0.5f, -viewRectSize.y * 0.5f);
        videoImage.GetComponent<RectTransform>().offsetMax = new Vector2(viewRectSize.x * 0.5f, viewRectSize.y * 0.5f);
        videoImage.texture = videoRenderTexture;

        float rawImageHeight = videoImage.GetComponent<RectTransform>().GetHeight();
        float rawImageWidth = videoImage.GetComponent<RectTransform>().GetWidth();

        bool isLong = videoImage.texture.height / (float)videoImage.texture.width > (rawImageHeight/rawImageWidth);

        // Only one axis of this rect is changed below; the other keeps the value it already had.
        Rect uvRect = videoImage.uvRect;

        if (isLong)
        {
            float width = (float)rawImageWidth / videoImage.texture.width * videoImage.texture.height;
            uvRect.height = rawImageHeight / width;
            uvRect.y = Mathf.Abs(1f - uvRect.height) / 2f;

        }
        else
        {
            float height = (float)rawImageHeight / videoImage.texture.height * videoImage.texture.width;
            uvRect.width = rawImageWidth / height;
            uvRect.x = Mathf.Abs(1f - uvRect.width) / 2f;
        }
        videoImage.uvRect = uvRect;

        videoImage.texture = videoRenderTexture;
    }

    /// <summary>
    /// Fills the bar at 1/18.5 per second of smoothed frame time, so it is full after about 18.5
    /// seconds. A separate timer lowers the 16 second countdown once per second, clamped to 0..16.
    /// </summary>
    private IEnumerator StartProgressBar()
    {
        totalTime = 16;
        float pTimeCount = Time.time + 1f;
        progressFillBar.fillAmount = 0;
        SetTimeText(totalTime);
        float pSpeed = 1 / 18.5f;

        while (progressFillBar.fillAmount <= 1f)
        {
            progressFillBar.fillAmount = Mathf.Clamp(progressFillBar.fillAmount + Time.smoothDeltaTime * pSpeed, 0f, 1f);
            if (pTimeCount < Time.time)
            {
                pTimeCount = Time.time + 1f;
                totalTime = Mathf.Clamp(totalTime - 1, 0, 16);
                SetTimeText(totalTime);
            }

            yield return new WaitForEndOfFrame();
        }

        totalTime = 0;
        SetTimeText(totalTime);
    }

    /// <summary>
    /// Shows the seconds as mm:ss, so 16 becomes "00:16". It also moves the background bar ahead of
    /// the fill by a random 0.05 to 0.2 and never lets it shrink; with a fill of 0.3 it becomes at
    /// least 0.35 to 0.5, clamped to 1.
    /// </summary>
    private void SetTimeText(int pTime)
    {
        TimeSpan time = TimeSpan.FromSeconds(pTime);
        timeText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);

        var val = progressFillBar.fillAmount + UnityEngine.Random.Range(0.05f, 0.2f);
        val = val > progressFillBarBg.fillAmount ? val : progressFillBarBg.fillAmount;
        progressFillBarBg.fillAmount = Mathf.Clamp(val, 0f, 1f);
    }


    /// <summary>
    /// The random data is cached on PartyData, so a repeated random request replays the same show
    /// until OnUnRegister clears it.
    /// </summary>
    private void CreateRandomVideoData()
    {
        if (gameData.curRandomVideoData != null)
        {
            recordVideoData = gameData.curRandomVideoData;
            return;
        }

        gameData.curRandomVideoData = GameMainController.Instance.CreateRandomVideoData();
        recordVideoData = gameData.curRandomVideoData;
    }

    /// <summary>
    /// Loads the show camera under the environment root, gives it a fixed starting pose and points
    /// it at the render texture. The camera animation prefab is loaded only if the camera prefab
    /// was found.
    /// </summary>
    private void InitCameraData()
    {
        //video camera
        GameObject cameraPrefab = (GameObject)Resources.Load("Show/ShowRecordCamera", typeof(GameObject));
        if (cameraPrefab == null)
        {
            return;
        }
        GameObject cameraObj = Instantiate(cameraPrefab) as GameObject;
        mainCamera = cameraObj.GetComponentInChildren<Camera>();
        cameraObj.transform.SetParent(environmentParent.transform);

        // StartPlayDance sets this same pose again when the dance ends, so both places must stay
        // in step.
        mainCamera.transform.parent.localPosition = new Vector3(-0.0033f, 1.296504f, 5.730361f);
        mainCamera.transform.parent.localEulerAngles = new Vector3(10f, -180f, 0f);
        mainCamera.transform.localPosition = Vector3.zero;
        mainCamera.transform.localEulerAngles = new Vector3(-6.712006f, 0.00124f, -0.00021f);
        mainCamera.targetTexture = videoRenderTexture;



        // camera anim
        GameObject cameraAnimPrefab = (GameObject)Resources.Load("Show/cameraAnim", typeof(GameObject));

        if (cameraAnimPrefab == null)
        {
            return;
        }
        // The first child of this object must hold Camera001 and Camera001.Target, which
        // StartPlayCameraAnim follows.
        cameraAnimParent = Instantiate(cameraAnimPrefab) as GameObject;
        cameraAnimParent.transform.SetParent(environmentParent.transform);
    }

    /// <summary>
    /// crewCharacterData holds pairs, boy at even and girl at odd positions, one pair for each crew
    /// position. With five entries and three positions, pair 0 uses entries 0 and 1, pair 1 uses 2
    /// and 3, and pair 2 would need entry 5, so the loop stops with two pairs.
    /// </summary>
    private void InitCharacterData()
    {
        CrewCharacterControl = new List<CCCharacterControl>();

        int index = 0;
        foreach (Vector3 pos in gameData.crewsPosData)
        {
            if (index * 2 + 1 >= recordVideoData.crewCharacterData.Count)
            {
                break;
            }

            Transform pTrans = new GameObject("crews_").transform;
            pTrans.position = pos;

            CCCharacterSaveData boySaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.crewCharacterData[index * 2]));
            CCCharacterSaveData girlSaveData = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.crewCharacterData[index * 2 + 1]));

            CCCharacterControl newBoy = CCCharacterControl.CreateCharacter(boySaveData, pTrans);
            newBoy.Animation.SetAnimatorController("party_boy_animator");
            newBoy.Animation.SetAutoSwithEnable(false);
            newBoy.InitShadow();
            CrewCharacterControl.Add(newBoy);

            CCCharacterControl newGirl = CCCharacterControl.CreateCharacter(girlSaveData, pTrans);
            newGirl.Dress.SetMakeup(girlSaveData.m_MakeupData);
            newGirl.Animation.SetAnimatorController("party_girl_animator");
            newGirl.Animation.SetAutoSwithEnable(false);
            newGirl.InitShadow();
            FaceMorphControl.ChangeColor(EyelashesColor.Black, newGirl.Dress.body);
            CrewCharacterControl.Add(newGirl);

            index++;
            pTrans.SetParent(environmentParent.transform);
        }

        // Runs after the crew is built and before the main couple is made, so the scene models and
        // crew are darkened while the main couple keeps full colour.
        SetColorGray();

        // girl
        CCCharacterSaveData girlSaveData0 = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.girlCharacterData));

        CCCharacterSaveData boySaveData0 = new CCCharacterSaveData(JsonMapper.ToObject(recordVideoData.boyCharacterData));

        Transform pTrans0 = new GameObject("maincharacters").transform;
        pTrans0.position = Vector3.zero;
        mainGirlCharacter = CCCharacterControl.CreateCharacter(girlSaveData0, pTrans0);

        mainGirlCharacter.Dress.SetMakeup(girlSaveData0.m_MakeupData);

        mainGirlCharacter.Animation.SetAnimatorController("party_girl_animator");
        mainGirlCharacter.InitShadow();


        // boy
        mainBoyCharacter = CCCharacterControl.CreateCharacter(boySaveData0, pTrans0);

        mainBoyCharacter.Animation.SetAnimatorController("party_boy_animator");
        mainBoyCharacter.InitShadow();
        // The main couple is added to the same list so the dance triggers in StartPlayDance reach
        // them too; unlike the crew, their automatic animation switching is left as it was.
        CrewCharacterControl.Add(mainGirlCharacter);
        CrewCharacterControl.Add(mainBoyCharacter);
        pTrans0.SetParent(environmentParent.transform);
    }

    /// <summary>
    /// Darkens every material under the environment that has a _Color property to 70% and forces
    /// full alpha; (1, 0.5, 0.2, 0.5) becomes (0.7, 0.35, 0.14, 1). Each renderer's materials array
    /// is read, edited and assigned back.
    /// </summary>
    private void SetColorGray()
    {
        if (environmentParent == null)
        {
            return;
        }

        Renderer[] renderers = environmentParent.GetComponentsInChildren<Renderer>();

        if (curSceneLight != null)
        {
            curSceneLight.gameObject.SetActive(false);//关灯
        }

        foreach (Renderer render in renderers)
        {
            Material[] materials = render.materials;

            foreach (Material mat in materials)
            {
                if (!mat.HasProperty("_Color"))
                {
                    continue;
                }

                Color color = mat.GetColor("_Color");
                Color newColor = color * 0.7f;
                newColor.a = 1;
                mat.SetColor("_Color", newColor);
            }

            render.materials = materials;
        }

        if (curSceneLight != null)
        {
            curSceneLight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Loads the base dance_scene and then each named model from Resources, skipping empty names
    /// and missing prefabs. If several models match, the last one found becomes the scene light or
    /// the music source.
    /// </summary>
    private void InitSceneModels()
    {
        if (recordVideoData == null)
        {
            return;
        }

        GameObject dance_sceneObj = CCLoad.LoadGameObject("dance_scene", environmentParent.transform);

        for (int i = 0; i < recordVideoData.sceneModels.Count; i++)
        {
            if (string.IsNullOrEmpty(recordVideoData.sceneModels[i]))
            {
                continue;
            }

            GameObject objPrefab = (GameObject)Resources.Load(recordVideoData.sceneModels[i], typeof(GameObject));
            if (objPrefab == null)
            {
                continue;
            }

            GameObject obj = Instantiate(objPrefab) as GameObject;
            obj.transform.SetParent(environmentParent.transform);

            // This check is case-sensitive and comes first, so a light model is never taken as the
            // audio source; the "audio" check ignores case.
            if (obj.transform.name.Contains("dance_light"))
            {
                curSceneLight = obj;
            }
            else if (obj.transform.name.ToLower().Contains("audio"))
            {
                curMusicParent = obj;
            }
        }
    }


    /// <summary>
    /// Always leaves an empty list even when there is no data, so later loops over it do not see
    /// null. For example, [2, -1, 0] becomes [2, 0].
    /// </summary>
    void InitAnimData()
    {
        animIndexList = new List<int>();
        if (recordVideoData == null)
        {
            return;
        }

        if (recordVideoData.animOrderIndex == null)
        {
            return;
        }

        for (int i = 0; i < recordVideoData.animOrderIndex.Count; i++)
        {
            if (recordVideoData.animOrderIndex[i] < 0)
            {
                continue;
            }
            animIndexList.Add(recordVideoData.animOrderIndex[i]);
        }
    }

    /// <summary>
    /// Each entry reads "time,category,index"; "12,3,1" fires effect index 1 of category 3 on tick
    /// 12, about 1.2 seconds into the dance. Entries with a field that does not parse as an integer
    /// are skipped.
    /// </summary>
    void InitDanceEffectData()
    {
        effectDataList = new List<RecordEffectData>();
        if (recordVideoData == null || recordVideoData.danceEffectData == null)
        {
            return;
        }

        for (int i = 0; i < recordVideoData.danceEffectData.Count; i++)
        {
            if (string.IsNullOrEmpty(recordVideoData.danceEffectData[i]))
            {
                continue;
            }

            string[] danceEffect = recordVideoData.danceEffectData[i].Split(',');
            int timeIndex = -1;
            if (!Int32.TryParse(danceEffect[0], out timeIndex))
            {
                continue;
            }
            int danceEffectCategory = -1;
            if (!Int32.TryParse(danceEffect[1], out danceEffectCategory))
            {
                continue;
            }
            int danceEffectIndex = -1;
            if (!Int32.TryParse(danceEffect[2], out danceEffectIndex))
            {
                continue;
            }

            effectDataList.Add(new RecordEffectData(timeIndex, (PartyCategory)danceEffectCategory, danceEffectIndex));
        }
    }

    void InitMorphData()
    {

    }

    void ProcessMorphDataToCharacter()
    {

    }

    /// <summary>
    /// Drops references only; the objects themselves go away when StopVideoAndBack destroys
    /// environmentParent.
    /// </summary>
    void ClearVideoData()
    {
        roseParticle = null;

        if (effectDataList != null)
        {
            for (int i = 0; i < effectDataList.Count; i++)
            {
                effectDataList[i] = null;
            }
        }
        effectDataList = null;
        animIndexList = null;

        curCurtainParent = null;
        curMusicParent = null;
        mainCamera = null;
        cameraAnimParent = null;
    }

    /// <summary>
    /// Touch input is off while the stage is built and is turned back on at the end. The stage is
    /// built with its root at the origin and only then moved 1000 units to the right; the camera is
    /// a child of that root, so it moves along with it.
    /// </summary>
    IEnumerator ShowVideoPopupCoro()
    {
        GameMainController.Instance.SetTouchEnable(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // create environment inside movie
        environmentParent = new GameObject("environmentParent_New");
        environmentParent.transform.position = Vector3.zero;
        environmentParent.transform.rotation = Quaternion.identity;
        environmentParent.transform.localScale = Vector3.one;

        InitCameraData();
        InitSceneModels();
        InitAnimData();
        InitDanceEffectData();
        InitStoreUI();
        InitCharacterData();




        // move from outside
        environmentParent.transform.position = Vector3.right * 1000f;
        progressFillBar.fillAmount = 0;
        progressFillBarBg.fillAmount = 0;
        haveVote = false;
        // Clears all stars before a new show without counting as a vote.
        ProcessStars(0);

        VotePanel.SetActive(false);

        yield return new WaitForEndOfFrame();

        showTargetParent.transform.localScale = Vector3.zero;

        mainCamera.enabled = false;

        replayButton.SetActive(false);
        grayBgImage.SetActive(false);
        startPlayButton.SetActive(false);
        videoImage.transform.localScale = Vector3.zero;

        // The transition panel is shown for one frame and then swapped for the show panel.
        transitionParent.transform.localScale = Vector3.one;
        yield return new WaitForEndOfFrame();
        transitionParent.transform.localScale = Vector3.zero;
        showTargetParent.transform.localScale = Vector3.one;

        grayBgImage.SetActive(true);

        mainCamera.enabled = true;
        playDanceCoro = StartCoroutine(StartPlayDance());

        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Also used for replays. The stop time is read after StartProgressBar has run to its first
    /// yield and set totalTime to 16, so the dance normally lasts 16.5 seconds; if a bar was
    /// already running, its current countdown is used instead.
    /// </summary>
    IEnumerator StartPlayDance()
    {
        mainCamera.enabled = true;

        VotePanel.SetActive(true);
        if (!recordStateModel.GetBool(GuideKey))
        {
            votingTip.SetActive(true);
        }
        else
        {
            votingTip.SetActive(false);
        }
        replayButton.SetActive(false);
        startPlayButton.SetActive(false);
        grayBgImage.SetActive(false);
        gameData.canPlayDanceEffect = true;
        videoImage.transform.localScale = Vector3.one;

        animIsPlaying = true;
        timeRecord = 0;
        // Started by name so that StopVideoAndBack can stop it by name.
        StartCoroutine("StartPlayDanceEffect");
        isPlayingVideo = true;
        isCameraAnimPlaying = true;
        PlayAnimBgMusic();

        isCameraAnimPlaying = true;

        if (ProgressBarCoro == null)
        {
            ProgressBarCoro = StartCoroutine(StartProgressBar());
        }

        StartCoroutine(StartPlayCameraAnim(1));

        float stoptime = Time.time + totalTime + 0.5f;

        isProcessDance = true;


        #region bigAnim
        // Plays up to the first three dance indices in turn. For each one, the loop waits until
        // the main girl enters the "Blend Tree" state
        // and then leaves it, so each dance plays through once before the next trigger.
        for (int i = 0; i < 3 && i < animIndexList.Count; i++)
        {
            if (animIndexList[i] < 0)
            {
                continue;
            }
            // Every character, including the main couple, gets the same trigger and Blend value,
            // so they all dance the same index.
            foreach (CCCharacterControl crew in CrewCharacterControl)
            {
                crew.Animation.animator.SetTrigger("PlayDance");
                crew.Animation.animator.SetFloat("Blend", animIndexList[i]);
            }
            while (!mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
            {
                yield return new WaitForEndOfFrame();
            }
            while (mainGirlCharacter.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
            {
                yield return new WaitForEndOfFrame();
            }
        } 
        #endregion



        // Holds the show open until the countdown time has passed, even if the dances finished
        // sooner.
        while (Time.time < stoptime)
        {
            yield return new WaitForEndOfFrame();
        }


        StopAnimBgMusic(true);
        isCameraAnimPlaying = true;
        if (ProgressBarCoro != null)
        {
            StopCoroutine(ProgressBarCoro);
            ProgressBarCoro = null;
            totalTime = 0;
            SetTimeText(totalTime);
        }

        // Puts the camera back in the starting pose set in InitCameraData.
        mainCamera.transform.parent.localPosition = new Vector3(-0.0033f, 1.296504f, 5.730361f);
        mainCamera.transform.parent.localEulerAngles = new Vector3(10f, -180f, 0f);
        mainCamera.transform.localPosition = Vector3.zero;
        mainCamera.transform.localEulerAngles = new Vector3(-6.712006f, 0.00124f, -0.00021f);


        isProcessDance = false;
        animIsPlaying = false;
        isPlayingVideo = false;
        isCameraAnimPlaying = false;
        yield return new WaitForEndOfFrame();
        grayBgImage.SetActive(true);
        replayButton.SetActive(true);
        mainCamera.enabled = false;
        yield return new WaitForSeconds(0.2f);
        // If a vote came in during the dance, the popup closes now; otherwise the next star tap
        // closes it, because animIsPlaying is now false.
        if (haveVote)
        {
            CloseVideoPopup();
        }
    }


    /// <summary>
    /// Stops the running dance coroutine before starting a fresh one, so two dance loops do not
    /// drive the animators at once.
    /// </summary>
    public void ReplayVideo()
    {
        if (playDanceCoro != null)
        {
            StopCoroutine(playDanceCoro);
        }
        playDanceCoro = StartCoroutine(StartPlayDance());

    }

    /// <summary>
    /// Plays a camera animator state and, each frame while isCameraAnimPlaying is true, copies
    /// Camera001's position onto the show camera and aims it at Camera001.Target. Index 0 plays
    /// FreeCamera, 1 plays camera01 and 2 plays End; any other index stops without playing.
    /// </summary>
    IEnumerator StartPlayCameraAnim(int pIndex)
    {
        if (cameraAnimParent == null)
        {
            Debug.LogError("cameraAnimParent is null !") ;
            yield break;
        }

        Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
        if (cameraAnimator == null)
        {
            Debug.LogError("cameraAnimator is null !");
            yield break;
        }

        // Counts the non-negative entries of designDanceDataArray for the first
        // animIndexList.Count positions; exactly 8 switches camera01 to its long variant.
        int pAnimCount = 0;
        for (int i = 0; i < animIndexList.Count; i++)
        {
            if (gameData.designDanceDataArray[i] < 0)
            {
                continue;
            }

            pAnimCount++;
        }

        string pStateName = string.Empty;
        switch (pIndex)
        {
            case 0: pStateName = "FreeCamera"; break;
            case 1: pStateName = "camera01";

                if (pAnimCount == 8)
                {
                    cameraAnimator.SetBool("longCamera", true);
                }
                else
                {
                    cameraAnimator.SetBool("longCamera", false);
                }

                break;
            case 2: pStateName = "End"; break;
        }

        if (string.IsNullOrEmpty(pStateName) )
        {
            yield break;
        }

        cameraAnimator.Play(pStateName, 0, 0);

        Transform pFollowTrans = cameraAnimParent.transform.GetChild(0).FindChild("Camera001");
        Transform pFocusTrans = cameraAnimParent.transform.GetChild(0).FindChild("Camera001.Target");

        while (isCameraAnimPlaying)
        {
            mainCamera.transform.position = pFollowTrans.position;
            if (pIndex != 100)
            {
                mainCamera.transform.LookAt(pFocusTrans);
            }
            else
            {
                Vector3 pCharacterPos = pFocusTrans.position;
                Vector3 pDir = pCharacterPos - mainCamera.transform.position;
                Quaternion pRotation = Quaternion.LookRotation(pDir);
                mainCamera.transform.rotation = pRotation;
            }

            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// Every 0.1 seconds it adds one to timeRecord and fires each effect whose timeIndex matches.
    /// Because timeRecord only goes up and starts from 0 on each dance, each entry fires at most
    /// once per run.
    /// </summary>
    IEnumerator StartPlayDanceEffect()
    {
        showEffectDic.Clear();

        while (animIsPlaying)
        {
            yield return new WaitForSeconds(0.1f);
            timeRecord++;
            for (int i = 0; i < effectDataList.Count; i++)
            {
                if (effectDataList[i].timeIndex == timeRecord)
                {
                    OnItemClick(effectDataList[i].category, effectDataList[i].index);
                }
            }
        }
    }

    /// <summary>
    /// For a category of 3 and index 1, the key is "effect_3_1", and that effect is skipped while
    /// its earlier object still exists. Scene lights share the key "Light", so a new light destroys
    /// and replaces the old one.
    /// </summary>
    void OnItemClick(PartyCategory category, int index)
    {
        string category_index = string.Empty;

        if (category != PartyCategory.SceneLight)
        {
            category_index = string.Format("effect_{0}_{1}", (int)category, index);

            if (showEffectDic.ContainsKey(category_index) && showEffectDic[category_index] != null)
            {
                return;
            }
        }
        else
        {
            category_index = "Light";

            if (showEffectDic.ContainsKey(category_index) && showEffectDic[category_index] != null)
            {
                Destroy(showEffectDic[category_index]);
            }
        }

        string prefabName = category.GetItemScenePrefabsName(index);

        // The prefab is loaded under environmentParent, so it is removed together with the stage.
        GameObject parentObj = CCLoad.LoadGameObject(prefabName, environmentParent.transform);

        if (parentObj == null)
        {
            return;
        }

        if (!showEffectDic.ContainsKey(category_index))
        {
            showEffectDic.Add(category_index, parentObj);
        }
        else
        {
            showEffectDic[category_index] = parentObj;
        }

        //particle
        ParticleSystem[] particles = parentObj.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in particles)
        {
            particle.Play();
        }

        //sound
        AudioSource source = parentObj.GetComponent<AudioSource>();

        if (source != null)
        {
            CCSound.Play(parentObj, false);
        }

        //items
        PartyEffect pEffect = parentObj.GetComponent<PartyEffect>();
        // Effects flagged to follow a character are given the main girl's transform.
        if (pEffect != null && pEffect.flowCharacter)
        {
            pEffect.Flower = mainGirlCharacter.transform;
        }
    }

    /// <summary>
    /// Clears the loop flags first so the effect and camera coroutines end, then stops the dance
    /// and bar coroutines and restores the sound layers. After one frame it tells listeners that
    /// playback ended, restores the hidden UI, destroys the stage and resets the per-show state.
    /// </summary>
    IEnumerator StopVideoAndBack()
    {
        animIsPlaying = false;
        isCameraAnimPlaying = false;
        recordVideoData = null;
        if (playDanceCoro != null)
        {
            StopCoroutine(playDanceCoro);
        }

        StopCoroutine("StartPlayDanceEffect");

        if (ProgressBarCoro != null)
        {
            StopCoroutine(ProgressBarCoro);
            ProgressBarCoro = null;
        }

        soundManager.UnPauseSoundLayer(SoundLayer.Music);
        soundManager.StopSoundLayer(SoundLayer.Main);

        yield return new WaitForEndOfFrame();
        gameData.processRecordVideoSignal.Dispatch(false);
        ClearVideoData();
        showTargetParent.transform.localScale = Vector3.zero;

        if (hideTargetParent != null)
        {
            hideTargetParent.transform.localScale = Vector3.one;
        }
        if (grayBg != null)
        {
            grayBg.transform.localScale = Vector3.one;
        }

        if (shieldBg != null)
        {
            shieldBg.transform.localScale = Vector3.zero;
        }

        Destroy(environmentParent);
        gameData.isPlayingRecord = false;
        hasAddMakeupData = false;
        closeVideo = false;
        timeRecord = 0;
        paused = false;
        // Restores normal game speed whatever it was during the show.
        Time.timeScale = 1f;

        PauseAnimBgMusic(false);
        StopAnimBgMusic(false);

        soundManager.StopSoundLayer(SoundLayer.Main);

        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // In the party scene, closing the show moves the party on to the final score step.
        if (mGameData.CurSceneID == GameSceneID.Party)
            partyStepSignal.Dispatch(DanceStep.ShowFinalScore);

        yield return new WaitForEndOfFrame();

        // Clearing the handle lets a later CloseVideoPopup start a new teardown.
        if (closeVideoCoroutine != null)
        {
            closeVideoCoroutine = null;
        }
    }

    /// <summary>
    /// Restarts the show music from the start at full volume, but only when sound is enabled and
    /// InitSceneModels found an audio model.
    /// </summary>
    private void PlayAnimBgMusic()
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }

        if (curMusicParent == null)
        {
            return;
        }

        AudioSource source = curMusicParent.GetComponent<AudioSource>();

        if( source == null)
        {
            return;
        }

        source.volume = 1;
        source.time = 0;
        source.Play();
    }

    /// <summary>
    /// Acts only while a dance is in progress and only on the scene's audio model, pausing or
    /// resuming it along with other game object sounds.
    /// </summary>
    private void PauseAnimBgMusic(bool pPause)
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }

        if (curMusicParent == null)
        {
            return;
        }

        if( !isProcessDance)
        {
            return;
        }

        AudioSource source = curMusicParent.GetComponent<AudioSource>();
        if (source == null)
        {
            return;
        }

        if (pPause)
        {
            source.Pause();
            CCSound.PauseGameObjectSound();
        }
        else
        {
            source.Play();
            CCSound.UnPauseGameObjectSound();
        }
    }

    /// <summary>
    /// Stops the music at once, or fades it from 1 to 0 over one second through ChangeAudioVolume,
    /// which stops it when the volume reaches 0.
    /// </summary>
    private void StopAnimBgMusic(bool pAtOnece = false)
    {
        if (!CCSound.GetSoundEnable())
        {
            return;
        }

        if (curMusicParent == null)
        {
            return;
        }

        AudioSource source = curMusicParent.GetComponent<AudioSource>();
        if (source == null)
        {
            return;
        }

        if (!pAtOnece)
        {
            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate(ChangeAudioVolume);
        }
        else
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Looks up the source again on every tween update, so it does nothing once curMusicParent has
    /// been cleared.
    /// </summary>
    private void ChangeAudioVolume(float pValue)
    {
        if (curMusicParent == null)
        {
            return;
        }

        AudioSource source = curMusicParent.GetComponent<AudioSource>();
        if (source == null)
        {
            return;
        }

        source.volume = pValue;
        if (pValue == 0)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Hides the store UI and moves videoUIParent horizontally to halfway between the store's
    /// RightPoint and bottomLeftAnchor, then sets its local y to 0. With RightPoint at x 2 and the
    /// anchor at x -4, the video panel goes to x -1.
    /// </summary>
    void InitStoreUI()
    {
        storeUIParent.transform.localScale = Vector3.zero;
        storeUIParent.transform.localPosition = Vector3.zero;

        Transform pTrans = storeUIParent.transform.FindChild("RightPoint");

        Vector3 pVidoRight = bottomLeftAnchor.transform.position;
        Vector3 pRight = (pTrans.transform.position + pVidoRight) * 0.5f;
        Vector3 pStorePos = videoUIParent.transform.position;
        pStorePos.x = pRight.x;
        videoUIParent.transform.position = pStorePos;

        pStorePos = videoUIParent.transform.localPosition;
        pStorePos.y = 0;
        videoUIParent.transform.localPosition = pStorePos;
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    /// <summary>
    /// Returning true uses up the press. While touch input is off, as during the build, presses are
    /// swallowed; while a show is up, they close it; otherwise other listeners get the press.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        Debug.LogError("-----------back---------");
        if (!GameMainController.Instance.GetTouchEnable())
        {
            return true;
        }

        if (gameData.isPlayingRecord)
        {
            CloseVideoPopup();
            return true;
        }

        return false;
    }
}
