/*
 * Shows a countdown for a locked scene and removes itself once the store reports that scene
 * unlocked. AddListeners subscribes to the price update signal and then calls Init. Init destroys
 * the view if the scene is already unlocked, or else starts a coroutine that reads
 * DailySceneLockData every second. At zero the coroutine runs OnFinishTimeCountDown and dispatches
 * the price update, which also reaches OnPriceUpdate here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

public class MapGiftCountTimeView : GameView
{
    [SerializeField]
    private Text m_CountTimeText;

    /// <summary>
    /// Starts as an empty action, so it can be invoked without a null check.
    /// </summary>
    public Action OnFinishTimeCountDown = () => { };

    [SerializeField]
    private GameSceneID m_LockedSceneID = GameSceneID.CoverPage;

    [Inject]
    public StoreUpdatePriceSignal priceUpdate { get; set; }

    [Inject]
    public GameMainController m_MainCtrl { get; set; }

    [Inject]
    public StoreData m_StoreData { get; set; }

    protected override void AddListeners()
    {
        priceUpdate.AddListener(OnPriceUpdate);
        base.AddListeners();

        Init();
    }

    protected override void RemoveListeners()
    {
        priceUpdate.RemoveListener(OnPriceUpdate);
        base.RemoveListeners();
    }

    public void Init()
    {
        bool locked = m_StoreData.IsSceneLocked(m_LockedSceneID);
        if (locked)
        {
            StartCoroutine(TimeCount());
            return;
        }
        //解锁则销毁倒计时Gameobject
        UnityEngine.Object.Destroy(gameObject);
    }

    private IEnumerator TimeCount()
    {
        if (m_CountTimeText == null)
        {
            yield break;
        }
        while (true)
        {
            TimeSpan remainingTime = DailySceneLockData.Instance.GetTimeSpan();
            if (remainingTime.TotalSeconds <= 0)
            {
                OnFinishTimeCountDown();
                priceUpdate.Dispatch();
                yield break;
            }
            // Uses the Hours, Minutes and Seconds parts and drops fractions, so 59 minutes 5.7
            // seconds left shows "00:59:05".
            string timeText = $"{remainingTime.Hours.ToString("D2")}:{remainingTime.Minutes.ToString("D2")}:{remainingTime.Seconds.ToString("D2")}";
            m_CountTimeText.text = timeText;
            yield return new WaitForSeconds(1);
        }
    }

    private void OnPriceUpdate()
    {
        // A scene that is still locked leaves the view as it is. By then the countdown has already
        // ended, so the text stays at its last value.
        if (!m_StoreData.IsSceneLocked(m_LockedSceneID))
        {
            priceUpdate.RemoveListener(OnPriceUpdate);
            StopCoroutine("TimeCount");
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }
}
