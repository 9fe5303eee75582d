/*
 * Runs a scene's 0–100 progress bar, which fills as collectable stars reach the title star.
 * PlayStar splits a value over SceneStarNum stars dropped 0.4 s apart. Each star reports its
 * flight start to RemoveStar and its arrival to AddStatusValue, which clamps the value, animates
 * the fill and runs the completion sequence the first time the bar reaches 100. Touches and drags
 * over stars collect them early and block scene rotation while collecting. With AutoSave on, Start
 * restores the saved value and drops stars again for the uncollected value; SaveProcess writes
 * both back and clears the data once the bar is full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System.Collections.Generic;
using strange.extensions.signal.impl;

public class ProcessBarAddSignal : Signal<int>{}
public class ProcessBarFinishedSignal : Signal{}

public class GameProcessBarManager : TabTale.GameView
{
	[SerializeField]
    public Text label_Value;
	[SerializeField]
    private GameObject Effect_Complete;
	[SerializeField]
    private GameObject Tittle_Star;
	[SerializeField]
    private GameObject MoveStarPrefabs;
	[SerializeField]
    private Image slider;
    [SerializeField]
    private GameObject StarTempRoot;
	[SerializeField]
    private GameObject ScoreRoot;       //跳出的分数
	
	[Inject]
    public ProcessBarAddSignal m_AddSignal { get; set; }
	[Inject]
    public ProcessBarFinishedSignal m_FinishedSingal { get; set; }
	[Inject]
    public SceneProcessSaveSignal m_ProcessSave { get; set; }
	[Inject]
	public GameMainController m_MainControl{ get; set;}
	[Inject]
	public TabTale.Zenmenia.DragGestureSignal dragGestureSignal{get;set;}	
	[Inject]
	public TabTale.Zenmenia.DownEventSignal downGestureSignal{get;set;}	
	[Inject]
	public TabTale.Zenmenia.GameData gameData{get;set;}

    string mStarParticleName = "Particle_Star_ProcessBar";
	
	
	/// <summary>
	/// Value requested through PlayStar but not yet handed to a dropped star; it is added into the
	/// saved uncollected value.
	/// </summary>
	int NeedAddStatusValue;
	
	SceneProcessData mProcessData;
	
	public bool IgnoreGameState;
	[SerializeField]
	private bool m_AutoSendGift = true;
	[SerializeField]
	private bool AutoSave = true;
	
	bool lockstate;
	
	public bool autoSendGift{
		set{
			m_AutoSendGift = value;
		}
	}
	
	public System.Action onFinish = () => {};
	public event System.Action onProcessFinished;
	
	public int StatusValue { get; set; }
	public bool IsProcessFinished { get { return StatusValue == 100; } }
	
	Vector3 m_TittleStarScale;
	
	/// <summary>
	/// Five spawn slots, used as local positions for new stars under StarTempRoot; GetRandomIndex
	/// chooses among them.
	/// </summary>
	Vector3[] mStatusValueObjsPos = 
	{
		new Vector3(-200f,-5f),new Vector3(-100f,-5f),new Vector3(0f,-5f),
		new Vector3(100f,-5f),new Vector3(200f,-5f)
	};
	
	/// <summary>
	/// Stars still falling; RemoveStar takes a star out as soon as its flight to the bar begins.
	/// </summary>
	List<GameMoveStar> mListStars = new List<GameMoveStar>();
	
	/// <summary>
	/// Number of stars one PlayStar call splits its value into; StartPlayStar divides by it, so it
	/// must not be zero.
	/// </summary>
	public int SceneStarNum = 3;
	
	[Inject]
	public TabTale.Zenmenia.GameData m_GameData {get;set;}

    protected override void AddListeners()
    {
        base.AddListeners();
		
        m_AddSignal.AddListener(PlayStar);
        m_ProcessSave.AddListener(SaveProcess);
		
		dragGestureSignal.AddListener(OnSceneDrag);
		downGestureSignal.AddListener(OnSceneDown);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
		
        m_AddSignal.RemoveListener(PlayStar);
        m_ProcessSave.RemoveListener(SaveProcess);
			
		dragGestureSignal.RemoveListener(OnSceneDrag);
		downGestureSignal.RemoveListener(OnSceneDown);
    }


    protected override void Start()
    {
        base.Start();
		
		m_TittleStarScale = Tittle_Star.transform.localScale;
		
        if (AutoSave)
            loadStatus();
    }
	
	void Update()
	{
		if(CCInput.GetKeyDown(KeyCode.S))
			PlayStar(100);
		
		// Allows scene rotation again once no star objects remain under StarTempRoot.
		if(StarTempRoot.transform.childCount==0)
			m_GameData.canRotate = true;
	}

    private void loadStatus()
    { 
        // Restores the saved value, clamped to 100, and shows it without animation, then drops
        // stars for the value that was still uncollected when it was saved.
        mProcessData = m_GameData.GetSceneProcessData(m_GameData.CurSceneID);
        StatusValue = mProcessData.SceneValue;
		if(StatusValue>=100)
			StatusValue = 100;
			
        SetStatusValue();
		
		PlayStar(mProcessData.SceneValue_Unpick);
    }

    private void SetStatusValue()
    {
		if(StatusValue>=100)
			StatusValue = 100;
        // Example: StatusValue 50 gives fillAmount 0.5 and the label "50/100".
        var percent = StatusValue / 100.0f;
        slider.fillAmount = percent;
        label_Value.text = string.Format("{0}/100", (int)(percent * 100));
    }

    private void PlaySliderAnim(int beforeValue)
    {
		LeanTween.cancel(slider.gameObject);
		
        // The tween duration is five times the gap still to fill, kept between 0.15 and 0.8 s;
        // filling from 0.3 to 0.4 takes 0.5 s.
        float needAnimPercent = StatusValue / 100.0f - slider.fillAmount;
        float animSpeed = needAnimPercent * 5.0f;
		animSpeed = Mathf.Clamp(animSpeed,0.15f,0.8f);
		float percentValue = StatusValue / 100.0f;
		// A full bar tweens toward 1.05 while the callback clamps the value to 1, so the bar
		// already reads full shortly before onComplete fires.
		if(StatusValue >= 100)
			percentValue += 0.05f;
		
		LeanTween.value(slider.gameObject, (percent) =>
		{
			if(percent > 1f)
			{
				percent = 1f;
			}
			slider.fillAmount = percent;
            label_Value.text = string.Format("{0}/100", (int)(percent * 100));
		}, slider.fillAmount, percentValue, animSpeed).setOnComplete(() =>
		{
            // Only the step that crosses into 100 starts completion, shows the finish popup and
            // adds the scene to forceID, so later additions at 100 do not repeat them.
            if (beforeValue < 100 && StatusValue == 100)
            {
                StartCoroutine(SetComplete());
                m_MainControl.ShowPopup("FinishStarProfab", IModalMaskType.NonMasked);
                TabTale.Zenmenia.StarData.Instance.forceID.Add(gameData.CurSceneID);
            }

            if (StatusValue == 100)
                Effect_Complete.SetActive(true);
            else
                Effect_Complete.SetActive(false);
		});
    }
	
	void AddStatusValue(int pAddValue)
	{
        // beforeValue tells a crossing into 100 apart from additions to a bar that is already
        // full; in that case the slider is not animated again, but the title star still pulses and
        // the score pop-up shows the unclamped amount.
        var beforeValue = StatusValue;
		StatusValue += pAddValue;
		if(StatusValue>=100)
			StatusValue=100;

        if (beforeValue < 100)
            PlaySliderAnim(beforeValue);
		
        StarItweenScale();
		
        GameJumpScore.Create(pAddValue, ScoreRoot.transform);
	}

    /// <summary>
    /// Reports the completion event, waits until the scene is in Play state unless IgnoreGameState
    /// is set, then counts the completion and notifies onFinish and the finished signal.
    /// </summary>
    IEnumerator SetComplete()
    {
		SendCompleteFlurry();

        if (!IgnoreGameState)
        {
            while (GameMainController.SceneStaus != SceneStatus.Play)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        SceneCountData.Instance.Add(TabTale.Zenmenia.GameData.Instance.CurSceneID);

        onFinish();
        m_FinishedSingal.Dispatch();
    }


    void StarItweenScale()
    {
        // Spawns a star particle on the title star, then scales the star to 1.3 times its rest
        // size in 0.08 s and back in 0.15 s.
        CCLoad.LoadGameObject(mStarParticleName, Tittle_Star.transform, true);

        LeanTween.scale(Tittle_Star, m_TittleStarScale * 1.3f, 0.08f).setOnComplete(() =>
        {
            LeanTween.scale(Tittle_Star, m_TittleStarScale, 0.15f);
        });

    }
    /// <summary>
    /// Returns 0 for input of zero or less, the input itself up to 8, and 7 above that.
    /// </summary>
    protected int SingRoomRandomStarValue(int mAllValue)
    {
        if(mAllValue <= 0)
        {
            return 0;
        }
        else if(mAllValue <= 8)
        {
            return mAllValue;
        }
        else
        {
            return 7;

        }
    }
    
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so inputs of 5 to 8 yield 4 up to one
    /// below the input (6 gives 4 or 5), and anything above 8 yields 4 to 7.
    /// </summary>
    protected int RandomStarValue(int mAllValue)
    {
        if (mAllValue <= 0)
        {
            return 0;
        }
        if (mAllValue <= 4)
        {
            return mAllValue;
        }
        else if (mAllValue <= 8)
        {
            return Random.Range(4, mAllValue);
        }
        else
        {
            return Random.Range(4, 8);

        }
    }
	
	Coroutine mStarCoroutine;
    public void PlayStar(int value)
    {
        // Each call starts its own coroutine, so several drops can run at once; mStarCoroutine
        // keeps only the latest.
        mStarCoroutine = StartCoroutine(StartPlayStar(value));
    }
	
	//是否有星星正在运送
	bool IsPlayStar;

    IEnumerator StartPlayStar(int allStarProfit)
    {
        // The value is first added to the pending total and then removed star by star, so a save
        // made mid-drop still counts the value not yet dropped.
        NeedAddStatusValue += allStarProfit;
		if(NeedAddStatusValue<=0)
			yield break;
		
		IsPlayStar = true;
		
		
		int maxStarCount = SceneStarNum;
		// Integer division leaves the remainder to the last star: 10 over 3 stars drops stars
		// worth 3, 3 and 4.
		int staruseValue = allStarProfit/maxStarCount;

		while(maxStarCount>0)
		{
			if(maxStarCount ==1)
				staruseValue = allStarProfit - staruseValue*(SceneStarNum-1);
			maxStarCount--;
	        CreatDropStar(staruseValue);
	        NeedAddStatusValue -= staruseValue;
	        yield return new WaitForSeconds(0.4f);
		}
		IsPlayStar = false;
    }

    protected void CreatDropStar(int starValue)
    {
        int index = GetRandomIndex();
        Vector3 StartPos = mStatusValueObjsPos[index];
        Vector3 EndPos = Tittle_Star.transform.position;
		float offx = Random.Range(-20f,20f);
		// A random horizontal offset of up to 20 units either side keeps stars from the same slot
		// from overlapping exactly.
		StartPos += new Vector3(offx,0,0);

        GameObject _go = CCLoad.LoadGameObject("processbar_movestar", StarTempRoot.transform,true);
        _go.SetActive(true);
        _go.transform.localScale = Vector3.one;
        _go.transform.localPosition = StartPos;
        // Draws the newest star above older ones.
        _go.transform.SetAsLastSibling();

        GameMoveStar gms = _go.GetComponentInChildren<GameMoveStar>();
        gms.init(StartPos,EndPos,starValue,index);
        // These assignments replace the delegates, so the star's flight start removes it from
        // mListStars and its arrival adds its value to the bar.
        gms.StartMoveEvent = RemoveStar;
        gms.EndMoveEvent = AddStatusValue;

        mListStars.Add(gms);	
    }
	
	/// <summary>
	/// 礼物颜色根据0,1,2,3,4的序列来，当中断动画播放时，把该项从列表中移除，然后根据剩余的项来随机决定下一个，达到彩色礼物的均衡性
	/// </summary>
	/// <returns>The random index.</returns>
	
	int GetRandomIndex()
	{
		// Picks a slot that no still-falling star holds; when all five are taken, the index comes
		// from CCRandom.Range(0,5) instead.
		int index = 0;
		List<int> indexs = new List<int>(){0,1,2,3,4};
		foreach(GameMoveStar star in mListStars)
		{
			if(indexs.Contains(star.KeyIndex))
				indexs.Remove(star.KeyIndex);
		}
		
		int num = indexs.Count;
		if(num ==0)
			return CCRandom.Range(0,5);
		index = indexs[Random.Range(0,num)];
		return index; 
	}
	
	public void RemoveStar(GameMoveStar pStar)
	{
		if(mListStars.Contains(pStar))
		{
			mListStars.Remove(pStar);
		}
	}

    /// <summary>
    /// Lets callers wait until every pending star has been dropped, then sends all falling stars to
    /// the bar and waits 1.5 s, which is longer than the 0.6 s flight.
    /// </summary>
    public IEnumerator PlayAllFinish()
    {
        while (IsPlayStar)
        {
            yield return new WaitForEndOfFrame();
        }
        // Loops over a copy because MoveToEnd raises StartMoveEvent, and that removes the star
        // from mListStars during the loop.
        List<GameMoveStar> tempListStars  =new List<GameMoveStar>(mListStars.ToArray());
        int count = mListStars.Count;
        if (count == 0)
        {
            yield break;
        }

        foreach (GameMoveStar item in tempListStars)
        {
            item.MoveToEnd();
        }

        float waitTime = 1.5f;
        yield return new WaitForSeconds(waitTime);
    }

    void SaveProcess()
    {
        if (!AutoSave)
            return;

        // A full bar resets to 0 and wipes the saved data so the scene starts over; otherwise the
        // value and the uncollected stars are saved.
        if (StatusValue >= 100)
        {
            StatusValue = 0;
            mProcessData.Clear();
        }
        else
        {
            mProcessData.SceneValue = StatusValue;
			mProcessData.SceneValue_Unpick = GetUnusedStar();
        }
    }
	
	/// <summary>
	/// Adds the pending undropped value to the value of every star under the UI camera that has not
	/// arrived yet, including stars still in flight.
	/// </summary>
	int GetUnusedStar()
	{
		int total = NeedAddStatusValue;
		//未放入的星星
		GameMoveStar[] mStars = GameMainController.UICamera.GetComponentsInChildren<GameMoveStar>();
		foreach(GameMoveStar movestar in mStars)
		{
			if(movestar.isAdded)
				continue;
			total+=movestar.m_StatusValue;
		}
		return total;
	}
	
	public void InitState()
	{
		//进度条重置
		StatusValue = 0;
		SetStatusValue();
		
		// Setting Play state also releases a SetComplete that is waiting for it.
		GameMainController.SceneStaus = SceneStatus.Play;
	}
	
	void SendCompleteFlurry()
	{
		string name = string.Format("{0}_completed",CCFlurry.SceneName(m_GameData.CurSceneID));
		CCFlurry.CountWithLuanchInfo(name);
	}
	
	void OnSceneDown(FingerDownEvent pDownEvent)
	{
		// Collects every star under the pointer, then enables rotation again if no star objects
		// are left.
		List<GameMoveStar> stars = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera,Input.mousePosition);
		foreach(GameMoveStar star in stars)
		{
			star.MoveToEnd();
		}

		CheckRotateEnable();
	}
	
	void OnSceneDrag(DragGesture pDragGesture)
	{
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		case ContinuousGesturePhase.Updated:
			List<GameMoveStar> stars = CCCollider.GetComponents<GameMoveStar>(GameMainController.UICamera,Input.mousePosition);
			foreach(GameMoveStar star in stars)
			{
				star.MoveToEnd();
				// Rotation is blocked only while the drag passes over stars and is released when
				// the drag ends.
				m_GameData.canRotate = false;//收集星星时不能转场景
			}
			break;
			
		case ContinuousGesturePhase.Ended:
			m_GameData.canRotate = true;
			break;
		}
	}
	
	void CheckRotateEnable()
	{
		if(StarTempRoot.transform.childCount==0)
			m_GameData.canRotate = true;
	}

}
