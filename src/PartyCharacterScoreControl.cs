/*
 * Drives a party-scene score panel. Each process-bar add signal is split into chunks, and one
 * flying star is spawned per chunk every 0.4 seconds. When a star reports back, its value is added
 * to StatusValue and the title star pulses. Pending points live in NeedAddStatusValue, and the
 * stars on screen live in mListStars, whose KeyIndex values decide which of five start slots is
 * free. Touching or dragging over a star sends it straight to its end, and PlayAllFinish lets a
 * caller wait until emission stops and the leftover stars are flushed. Play separately runs the
 * per-item score animations and then enters the Party scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;


public class PartyCharacterScoreControl : GameView
{
    /// <summary>
    /// PlayScore starts each item's Play coroutine in array order.
    /// </summary>
    [SerializeField] private PartyCharacterScoreItem[] m_ScoreIterms;

    [Inject]
    public ProcessBarAddSignal m_AddSignal { get; set; }
    [SerializeField] public Text label_Value;//积分框数字Text
    [SerializeField] private GameObject Tittle_Star;//积分框上的“星星图片”
    [SerializeField] private GameObject MoveStarPrefabs;//星星飞行的物体
    [SerializeField] private GameObject StarTempRoot;//飞行时星星的临时生成节点

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public DownEventSignal downGestureSignal { get; set; }

    public int StatusValue { get; set; }           //播主积分的积分

    /// <summary>
    /// Kept in a field so that points not yet turned into stars survive when PlayStar stops and
    /// restarts the emission coroutine.
    /// </summary>
    private int NeedAddStatusValue = 0;            //需要添加的播主积分的积分

    private string mStarParticleName = "Particle_Star_ProcessBar";

    private SceneProcessData mProcessData { get; set; }

    /// <summary>
    /// Five local start positions, 100 units apart. An index into this array is the KeyIndex that
    /// GetRandomIndex tries to keep free of overlaps.
    /// </summary>
    private Vector3[] mStatusValueObjsPos = {
        new Vector3(-200, -5),
        new Vector3(-100, -5),
        new Vector3(0, -5),
        new Vector3(100, -5),
        new Vector3(200, -5)
    };

    [Inject]
    public GameData m_GameData { get; set; }

    public Action onFinish = () => { };

    public void Play()
    {
        StartCoroutine(PlayScore());
    }

    /// <summary>
    /// Items start 0.3 seconds apart, each in its own coroutine, so their animations overlap. After
    /// the last one starts, a fixed 3-second wait comes before the scene change, however long the
    /// items take.
    /// </summary>
    IEnumerator PlayScore()
    {
        foreach (var item in m_ScoreIterms)
        {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(item.Play());
        }
        yield return new WaitForSeconds(3f);
        GameMainController.EnterScene(GameSceneID.Party);
    }

    /// <summary>
    /// Every listener added here is removed in RemoveListeners, so keep the two methods matched.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        m_AddSignal.AddListener(PlayStar);

        dragGestureSignal.AddListener(OnSceneDrag);
        downGestureSignal.AddListener(OnSceneDown);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_AddSignal.RemoveListener(PlayStar);

        dragGestureSignal.RemoveListener(OnSceneDrag);
        downGestureSignal.RemoveListener(OnSceneDown);
    }

    protected override void Start()
    {
        base.Start();
    }
    void Update()
    {
        // Pressing S feeds 100 points into the same path a process-bar signal uses.
        if (CCInput.GetKeyDown(KeyCode.S))
        {
            PlayStar(100);
        }
    }

    /// <summary>
    /// 增加积分
    /// </summary>
    /// <param name="pAddValue"></param>
    void AddStatusValue(int pAddValue)
    {
        int oldValue = StatusValue;
        StatusValue += pAddValue;
        label_Value.text = string.Format("{0}", StatusValue);

        // Every arriving star restarts the pulse on the title star.
        StartCoroutine(StarItweenScale());
    }
    IEnumerator StarItweenScale()
    {
        // The gift sound plays only when the total lands exactly on 100. Any other arrival,
        // including one that skips past 100, plays the normal completion sound.
        if (StatusValue == 100)
        {
            CCSound.Play(GameAudioType.Gift_Effect);
        }
        else
        {
            CCSound.Play(GameAudioType.Button_Complete);
        }
        // Cancelling first stops a pulse still running from an earlier star, so the new pulse
        // starts from the current scale.
        LeanTween.cancel(Tittle_Star);
        LeanTween.scale(Tittle_Star, Vector3.one * 1.1f, 0.15f).setEase(LeanTweenType.easeOutQuad);


        yield return new WaitForSeconds(0.15f);


        LeanTween.scale(Tittle_Star, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutQuad);

    }

    /// <summary>
    /// Chunk size in the sing room is everything when 8 or less, otherwise a fixed 7. For example,
    /// 20 pending gives stars of 7, 7 and 6.
    /// </summary>
    protected int SingRoomRandomStarValue(int mAllValue)
    {
        if (mAllValue <= 0)
        {
            return 0;
        }
        else if (mAllValue <= 8)
        {
            return mAllValue;
        }
        else
        {
            return 7;
        }
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound. So 21 to 40 pending yields 20 to n-1, and
    /// above 40 yields 20 to 39. For example, 21 pending gives 20 then 1, and 50 might give 33 then
    /// 17.
    /// </summary>
    protected int RandomStarValue(int mAllValue)
    {
        if (mAllValue <= 0)
        {
            return 0;
        }
        else if (mAllValue <= 20)
        {
            return mAllValue;
        }
        else if (mAllValue <= 40)
        {
            return UnityEngine.Random.Range(20, mAllValue);
        }
        else
        {
            return UnityEngine.Random.Range(20, 40);
        }
    }

    private Coroutine mStarCoroutine;

    /// <summary>
    /// Stopping the old coroutine loses no points, because leftovers stay in NeedAddStatusValue.
    /// The new run adds value to them and carries on.
    /// </summary>
    public void PlayStar(int value)
    {
        if (mStarCoroutine != null)
        {
            StopCoroutine(mStarCoroutine);
        }
        mStarCoroutine = StartCoroutine(StartPlayStar(value));
    }

    IEnumerator StartPlayStar(int allStarProfit)
    {
        NeedAddStatusValue += allStarProfit;

        // A zero or negative total ends emission at once and clears IsPlayStar, so PlayAllFinish
        // can continue.
        if (NeedAddStatusValue <= 0)
        {
            IsPlayStar = false;
            yield break;
        }

        IsPlayStar = true;

        while (NeedAddStatusValue > 0)
        {
            int curStarProfit = 0;

            // Which chunking rule applies depends on the current scene.
            if (m_GameData.CurSceneID == GameSceneID.Singroom)
            {
                curStarProfit = SingRoomRandomStarValue(NeedAddStatusValue);
            }
            else
            {
                curStarProfit = RandomStarValue(NeedAddStatusValue);
            }

            NeedAddStatusValue -= curStarProfit;

            CreatDropStar(curStarProfit);
            // Rotation is switched off again each time a star spawns.
            m_GameData.canRotate = false;
            yield return new WaitForSeconds(0.4f);
        }
        IsPlayStar = false;
    }

    /// <summary>
    /// True while StartPlayStar is still emitting; PlayAllFinish polls it.
    /// </summary>
    private bool IsPlayStar = false;

    // 实例化一个会飘向积分框的star
    protected void CreatDropStar(int starValue)
    {
        // The start x is the chosen slot plus a random offset of up to 20 units either way. The
        // end point is the title star's world position.
        int randomIndex = GetRandomIndex();
        Vector3 mStarPos = mStatusValueObjsPos[randomIndex];

        Vector3 endPoint = Tittle_Star.transform.position;
        float randomEndValue = UnityEngine.Random.Range(-20f, 20f);
        mStarPos += new Vector3(randomEndValue, 0, 0);

        GameObject newStar = (GameObject)GameObject.Instantiate(MoveStarPrefabs);

        newStar.transform.parent = StarTempRoot.transform;
        newStar.SetActive(true);
        newStar.transform.localScale = Vector3.one;
        newStar.transform.localPosition = mStarPos;
        newStar.transform.SetAsLastSibling();

        // The star gets RemoveStar and AddStatusValue as callbacks. RemoveStar drops it from
        // mListStars, which frees its slot, and AddStatusValue adds its int to StatusValue.
        GameMoveStar starScript = newStar.GetComponentInChildren<GameMoveStar>();

        starScript.init(mStarPos, endPoint, starValue, randomIndex);
        starScript.StartMoveEvent = RemoveStar;
        starScript.EndMoveEvent = AddStatusValue;

        mListStars.Add(starScript);
    }

    private List<GameMoveStar> mListStars = new List<GameMoveStar>();


    /// <summary>
    /// Picks among slots 0 to 4 that no tracked star holds; for example, with stars at 1 and 3 it
    /// draws from 0, 2 and 4. When all five are held, it falls back to CCRandom.Range(0, 5), so two
    /// stars can share a slot.
    /// </summary>
    private int GetRandomIndex()
    {
        int randomIndex = 0;
        List<int> listKeyIndex = new List<int>() { 0, 1, 2, 3, 4 };

        foreach (var item in mListStars)
        {
            if (listKeyIndex.Contains(item.KeyIndex))
            {
                listKeyIndex.Remove(item.KeyIndex);
            }
        }
        int tempCount = listKeyIndex.Count;
        if (tempCount == 0)
        {
            return CCRandom.Range(0, 5);
        }
        randomIndex = listKeyIndex[UnityEngine.Random.Range(0, tempCount)];
        return randomIndex;
    }

    public void RemoveStar(GameMoveStar pStar)
    {
        if (mListStars.Contains(pStar))
        {
            mListStars.Remove(pStar);
        }
    }

    /// <summary>
    /// Waits frame by frame until emission ends, then sends every remaining star to its end and
    /// waits 1.5 seconds. With no stars left, it returns at once.
    /// </summary>
    public IEnumerator PlayAllFinish()
    {
        while (IsPlayStar)
        {
            yield return new WaitForEndOfFrame();
        }

        // Looping over a copy keeps the loop valid if RemoveStar changes mListStars while the
        // stars are moving.
        List<GameMoveStar> tempListStars = new List<GameMoveStar>(mListStars.ToArray());
        int tempStarCount = mListStars.Count;
        if (tempStarCount == 0) yield break;
        foreach (var item in tempListStars)
        {
            item.MoveToEnd();
        }
        var waitTime = 1.5f;
        yield return new WaitForSeconds(waitTime);
    }


    #region Drag Gesture
    void OnSceneDown(FingerDownEvent pDownEvent)
    {
        // Stars hit at the pointer position through the UI camera go to their end immediately.
        List<GameMoveStar> scenes = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);
        foreach (var star in scenes)
        {
            star.MoveToEnd();
        }

    }

    void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            // Started and Updated both sweep the pointer, so dragging across stars collects them.
            // Rotation is switched off only when a star is hit, and Ended does nothing.
            case ContinuousGesturePhase.Started:
            case ContinuousGesturePhase.Updated:
                List<GameMoveStar> scenes = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera, Input.mousePosition);
                foreach (var star in scenes)
                {
                    star.MoveToEnd();
                    m_GameData.canRotate = false;
                }

                break;
            case ContinuousGesturePhase.Ended:

                break;
        }
    }

    #endregion

}
