/*
 * Runs the voting mini-game. PlayVote pauses the game for an intro talk, slides the panel in,
 * drops a guide item and then m_Count like or dislike items at random intervals. Items report taps
 * through the add and reduce signals: a like lights the next image in m_ProgressArray and flies a
 * particle to m_ParticleEnd, while a dislike turns the last lit image off. m_CurIndex is the
 * number of lit images and also steers GetWinEnable's odds. GetScore turns the lit count into a
 * score out of 80.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale;

public class PartyVoteControl : GameView
{
    [Inject]
    public PartyVoteAddSignal m_AddSingal { get; set; }
    [Inject]
    public PartyVoteReduceSignal m_ReduceSingal { get; set; }

    [SerializeField]
    private Image[] m_ProgressArray;
    [SerializeField]
    private Transform m_ItemRoot;
    [SerializeField]
    private GameObject m_ShowRoot;

    [SerializeField]
    private Transform m_ParticleEnd;
    [SerializeField]
    private AudioSource m_FireAudio;
    [SerializeField]
    private AudioSource m_CameraShotAudio;
    /// <summary>
    /// Number of lit progress images, from 0 up to m_ProgressArray.Length.
    /// </summary>
    private int m_CurIndex;
    [SerializeField]
    private int m_Count=25;

    private int count_like;
    private int count_dislike;

    private bool m_InGuide;
    private TalkGuideControl m_Talk;
    PartyVoteItem m_GuideItem;

    protected override void AddListeners()
    {
        base.AddListeners();
        m_AddSingal.AddListener(AddProgress);
        m_ReduceSingal.AddListener(ReduceProgress);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_AddSingal.RemoveListener(AddProgress);
        m_ReduceSingal.RemoveListener(ReduceProgress);
    }

    protected override void Awake()
    {
        base.Awake();
        foreach (var image in m_ProgressArray)
        {
            image.gameObject.SetActive(false);
        }

        // Starts the show root at x = 180 so PlayVote can slide it in to 0.
        m_ShowRoot.transform.SetLocal_X(180f);
    }

    public void Play(System.Action onFinished)
    {
        StartCoroutine(PlayVote(onFinished));
    }

    IEnumerator PlayVote(System.Action onFinished)
    {
        BeforeShow();
        LeanTween.moveLocalX(m_ShowRoot, 0f, 0.3f);
        yield return new WaitForSeconds(0.2f);
        m_CurIndex = 0;
        float alltime = 0;
        int m_Add = 0;
        int m_Reduce = 0;
        m_GuideItem = PartyVoteItem.CreateGuideItem(m_ItemRoot);
        m_GuideItem.InFirstGuide = true;
        yield return new WaitForSeconds(1.3f);
        // Each item's kind is decided from its 1-based position and the current lit count, so the
        // odds react to how well the player is doing.
        for (int i = 0; i < m_Count; i++)
        {
            float time = CCRandom.Range(0.4f, 0.8f);
            alltime += time;
            if (GetWinEnable(i + 1, m_CurIndex))
            {
                PartyVoteItem.CreateAddItem(m_ItemRoot);
                m_Add++;
            }
            else
            {
                PartyVoteItem.CreateReduceItem(m_ItemRoot);
                m_Reduce++;
            }

            yield return new WaitForSeconds(time);
        }

        // onFinished is called right after the last item spawns, without waiting for items still
        // on screen.
        if (onFinished != null)
            onFinished();

        if (GameMainController.Record.GetGuideEnable("firstguide_map_party"))
        {
            CCFlurry.Count("FirstTimeFlow_9_Prom_Voting_Game_Completed", GetFlurryStatus());
        }

        CCFlurry.Count("Prom_Voting_Game_Completed", GetFlurryStatus());
    }

    public object[] GetFlurryStatus()
    {
        // Analytics parameters as alternating name and value entries.
        object[] args = new object[] { "Status", (object)m_CurIndex,
                                        "Likes", (object)count_like,
                                        "Dislikes",(object)count_dislike };

        return args;
    }

    public void AddProgress(Vector3 pos)
    {
        count_like++;
        CCFlurry.Count("Prom_Voting_Game_Likes_Clicked");

        // The first-like event fires only once per run, when the like count first reaches 1.
        if (count_like == 1)
        {
            CCFlurry.Count("Prom_Voting_Game_Votes_Clicked", "Vote", "First_Like", "Likes", (object)count_like, "Dislikes", (object)count_dislike);
        }

        StartCoroutine(PlayEffect(pos, m_ParticleEnd.position));

        // Likes past a full bar still count and show a particle but light nothing more.
        if (m_CurIndex >= m_ProgressArray.Length)
            return;

        m_ProgressArray[m_CurIndex].gameObject.SetActive(true);
        m_CurIndex++;
        // Each sound is started only if it is not already playing, so rapid likes do not restart
        // them.
        if (CCSound.GetSoundEnable())
        {
            if (!m_FireAudio.isPlaying)
                m_FireAudio.Play();
            if (!m_CameraShotAudio.isPlaying)
                m_CameraShotAudio.Play();
        }
    }

    IEnumerator PlayEffect(Vector3 start, Vector3 end)
    {
        var obj = CCLoad.LoadGameObject("vote/vote_particle", transform, true);
        obj.transform.position = start;
        LeanTween.move(obj, end, 0.7f);
        yield return new WaitForSeconds(1.2f);
        Destroy(obj);
    }

    public void ReduceProgress()
    {
        count_dislike++;
        CCFlurry.Count("Prom_Voting_Game_Dislikes_Clicked");

        // At zero lit images a dislike is counted but changes nothing on the bar.
        if (m_CurIndex <= 0)
            return;
        m_CurIndex--;
        m_ProgressArray[m_CurIndex].gameObject.SetActive(false);
    }

    void BeforeShow()
    {
        m_FireAudio.Stop();
        m_CameraShotAudio.Stop();

        GameMainController.Instance.PauseGame();
        m_Talk = TalkGuideControl.Create();
        m_Talk.PlayTalk("guide_party_entrance_01");
        // Resumes the game only once the intro talk finishes.
        m_Talk.onFinished = () => { GameMainController.Instance.ResumeGame(); };
    }

    public int GetScore()
    {
        int sum = 0;
        foreach (var image in m_ProgressArray)
        {
            if (image.gameObject.activeSelf)
            {
                sum++;
            }
        }

        // Example: 10 of 20 images lit gives 10 / 20 * 80 = 40; the cast truncates, and a full bar
        // gives 80.
        int score = (int)((float)sum / (float)m_ProgressArray.Length * 80f);
        return score;
    }

    public bool GetWinEnable(int curIndex, int winCount)
    {
        // Items 1 to 9 always get 35%; later tiers raise the odds when the bar is ahead and drop
        // them to 10% when behind. Example: item 12 with 2 lit gives 10%, with 6 lit gives 45%,
        // and item 22 with 11 lit gives 70%.
        int percentage = 35;
        if (curIndex <= 9)
        {
            percentage = 35;
        }
        else if (curIndex <= 15)
        {
            if (winCount > 5)
            {
                percentage = 45;
            }
            else if (winCount < 3)
            {
                percentage = 10;
            }
            else
            {
                percentage = 35;
            }
        }
        else if (curIndex <= 19)
        {
            if (winCount > 8)
            {
                percentage = 55;
            }
            else if (winCount < 6)
            {
                percentage = 10;
            }
            else
            {
                percentage = 35;
            }
        }
        else
        {
            if (winCount > 10)
            {
                percentage = 70;
            }
            else if (winCount < 9)
            {
                percentage = 10;
            }
            else
            {
                percentage = 35;
            }
        }

        // RandomByWeight picks index 1 with weight percentage, so returning "== 1" gives
        // roughly percentage% odds.
        return CCRandom.RandomByWeight(new int[] { 100 - percentage, percentage }) == 1;
    }
}
