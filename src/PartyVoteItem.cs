/*
 * Vote item that flies up under physics and is tapped once. Start launches it; a press stops it,
 * dispatches the add or reduce signal, spawns the good or bad popup and fades the item away. The
 * guide variant launches on a fixed path, pauses the game after a second with a hand on it, and
 * resumes the game when tapped or destroyed. Items that fall below local y = -500 destroy
 * themselves.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PartyVoteItem : CCButton
{
    public static PartyVoteItem CreateGuideItem(Transform root)
    {
        PartyVoteItem item = CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Guide", root);
        return item;
    }

    public static PartyVoteItem CreateAddItem(Transform root)
    {
        PartyVoteItem item = CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Add", root);
        return item;
    }

    public static PartyVoteItem CreateReduceItem(Transform root)
    {
        PartyVoteItem item = CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Reduce", root);
        return item;
    }

    [SerializeField]
    private bool m_IsAdd;
    [SerializeField]
    private bool m_IsGuide;

    [Inject]
    public PartyVoteAddSignal m_AddSingal { get; set; }
    [Inject]
    public PartyVoteReduceSignal m_ReduceSingal { get; set; }

    private Rigidbody m_Rigidbody;

    /// <summary>
    /// Set by PartyVoteControl on the guide item it creates, so only that item plays the second
    /// guide talk.
    /// </summary>
    [HideInInspector]
    public bool InFirstGuide;
    [SerializeField]
    private float m_Velocity_y = 14f;
    [SerializeField]
    private float m_Force_x = 100f;
    protected override void Start()
    {
        base.Start();
        m_Rigidbody = GetComponent<Rigidbody>();
        if (m_IsGuide)
        {
            PlayGuide();
        }
        else
        {
            PlayNormal();
        }
    }

    private void PlayNormal()
    {
        // The integer overload excludes the upper bound, so x runs from -300 to 299.
        float x = UnityEngine.Random.Range(-300,300);
        transform.SetLocal_X(x);
        m_Rigidbody.velocity = new Vector3(0, m_Velocity_y * UnityEngine.Random.Range(0.7f,1.0f), 0);
        // The horizontal push always points toward the centre: a left-side item is pushed right
        // and a right-side item left, by 50–100% of m_Force_x.
        if (x < 0)
            m_Rigidbody.AddForce(new Vector3(CCRandom.Range(0.5f,1f) * m_Force_x, 0, 0));
        else
            m_Rigidbody.AddForce(new Vector3(CCRandom.Range(-1f,-0.5f) * m_Force_x, 0, 0));
    }

    void PlayGuide()
    {
        transform.SetLocal_X(100f);
        m_Rigidbody.velocity = new Vector3(0, m_Velocity_y, 0);
        m_Rigidbody.AddForce(new Vector3(-0.8f * m_Force_x, 0, 0));
        StartCoroutine(Guide());
    }

    IEnumerator Guide()
    {
        yield return new WaitForSeconds(1f);
        // Rechecked after the wait because a tap within that second clears m_IsGuide, and the game
        // should then not be paused.
        if (m_IsGuide)
        {
            if (InFirstGuide)
            {
                TalkGuideControl m_Talk = TalkGuideControl.Create();
                m_Talk.PlayTalk("guide_party_entrance_02");
            }

            if (GameMainController.Record.GetGuideEnable("firstguide_map_party"))
            {
                CCFlurry.Count("FirstTimeFlow_9_Prom_Voting_Game_FirstVote");
            }

            GameMainController.Guide.ShowHandClick(transform.position);
            GameMainController.Instance.PauseGame();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Still true only if the guide item was never tapped, for example when it fell off screen,
        // so the game is resumed here in case Guide paused it.
        if (m_IsGuide)
        {
            GameMainController.Instance.ResumeGame();
        }
    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);
        // m_Enable is cleared below, so only the first press counts.
        if (press && m_Enable)
        {
            CCSound.Play(m_SoundType);
            // Stops the fall so the item stays where it was tapped while it fades.
            m_Rigidbody.useGravity = false;
            m_Rigidbody.velocity = Vector3.zero;
            m_Enable = false;
            StartCoroutine(PlayEffect());
            if (m_IsAdd)
            {
                m_AddSingal.Dispatch(transform.position);
            }
            else
            {
                m_ReduceSingal.Dispatch();
            }

            if (m_IsAdd)
            {
                var obj = PartyVoteEffect.CreateGood(transform);
            }
            else
            {
                var obj = PartyVoteEffect.CreateBad(transform);
            }

            if(m_IsGuide)
            {
                m_IsGuide = false;
                GameMainController.Guide.Hide();
                GameMainController.Instance.ResumeGame();
            }
        }
    }

    IEnumerator PlayEffect()
    {
        if (m_IsAdd)
        {
            var obj = CCLoad.LoadGameObject("vote/partyvote_effect", transform.parent, true);
            obj.transform.position = this.transform.position;
        }
        // Only like items leave a burst effect; both kinds fade out over 0.2 s and are then
        // destroyed.
        GetComponent<Image>().CrossFadeAlpha(0f, 0.2f, false);
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    private void Update()
    {
        if (transform.localPosition.y < -500)
        {
            Destroy(gameObject);
        }
    }
}
