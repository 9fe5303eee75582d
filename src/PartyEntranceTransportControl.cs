/*
 * Plays the entrance cutscene for the chosen transport. Init must run before Play: it loads the
 * transport's animation prefab and prepares the main girl character and a loaded boy, both hidden.
 * Play starts a coroutine that runs the camera clips in order and switches character animations
 * between them. Voting starts after the second clip. After the final clip's second pass, a talk
 * guide opens, and its finish records the vote score and enters the Party scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using System;

public class PartyEntranceTransportControl : GameView
{
    [SerializeField]
    private CameraFlowerControl[] m_CameraAnimaitons;

    [SerializeField]
    private Transform m_CameraEndTrans;

    [SerializeField]
    private PartyCharacterScoreControl m_ScoreControl;

    [SerializeField]
    private PartyVoteControl m_VoteControl;
    [SerializeField]
    private GameObject m_HomeButton;

    [SerializeField]
    private SceneNextButton m_NextButton;

    [SerializeField]
    private ParticleSystem m_Particle;
    [SerializeField]
    private ParticleSystem m_ShotParticle;

    [SerializeField]
    private AudioSource m_FireSound;

    private Animation m_AnimaitonTransport;
    private TransportType m_Transport;

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public TabTale.Zenmenia.GameData m_GameData { get; set; }

    private CCCharacterControl m_CharactrolGirl;
    private CCCharacterControl m_CharactrolBoy;

    private bool m_InGuide;

    protected override void Start()
    {
        base.Start();

        // Read once here; the same flag decides whether the next button is shown and whether the
        // first-time analytics event fires.
        m_InGuide = GameMainController.Record.GetGuideEnable("firstguide_map_party");

        if(m_InGuide) m_HomeButton.SetActive(false);
    }

    public void Init()
    { 
        LoadTransport();
        InitCharacter();
    }

    public void LoadTransport()
    {
        m_Transport = PartyEntranceData.Instance.transport;

        // Falls back to Airplane, while the picker falls back to Car, so a missing choice still
        // loads a prefab.
        if (m_Transport == TransportType.None) m_Transport = TransportType.Airplane;

        m_AnimaitonTransport = CCLoad.Load<Animation>(m_Transport.GetPrefabsName());
    }



    private void InitCharacter()
    {
        m_CharactrolGirl = m_CharacterManager.MainCharacter;

        m_CharactrolGirl.Animation.SetAnimatorController("PartyEntrance_Girl_animator");
        // With auto switching off, animation changes come only from PlayCamera's explicit
        // PlayAnimation calls.
        m_CharactrolGirl.Animation.SetAutoSwithEnable(false);

        m_CharactrolGirl.gameObject.SetActive(false);
        m_CharactrolGirl.Shadow.gameObject.SetActive(false);

        m_CharactrolBoy = m_CharacterManager.LoadCharacter(GameCharacterID.Boy, null);

        m_CharactrolBoy.Animation.SetAnimatorController("PartyEntrance_Boy_animator");
        m_CharactrolBoy.Animation.SetAutoSwithEnable(false);


        m_CharactrolBoy.InitShadow();

        m_CharactrolBoy.gameObject.SetActive(false);

    }

    public void Play()
    {
        // After LoadTransport, m_Transport is never None, so this returns only if Play runs before
        // Init.
        if (m_Transport == TransportType.None) return;

        StartCoroutine(PlayCamera());
    }

    private IEnumerator PlayCamera()
    {
        if(!m_InGuide)
            m_NextButton.Show();

        m_Particle.Play();

        m_AnimaitonTransport.Play();



        // Horse is the only transport that shows both characters before the camera clips.
        if (m_Transport == TransportType.Horse)
        {
            CCSound.Play("entrance_horse");
            m_CharactrolGirl.gameObject.SetActive(true);
            m_CharactrolBoy.gameObject.SetActive(true);
            m_CharactrolGirl.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_HorseEnter);
            m_CharactrolBoy.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_HorseEnter);
        }
        else if (m_Transport == TransportType.Airplane)
        {
            CCSound.Play("entrance_plane");
        }
        else if (m_Transport == TransportType.Car)
        {
            CCSound.Play("entrance_car");
        }
        else if (m_Transport == TransportType.Gharry)
        {
            // Gharry reuses the horse sound.
            CCSound.Play("entrance_horse");
        }

        if (CCSound.GetSoundEnable()) m_FireSound.Play();

        // Each clip finishes before the next one starts; m_CameraAnimaitons needs at least six
        // entries, indices 0 to 5.
        yield return m_CameraAnimaitons[0].Play();
        yield return m_CameraAnimaitons[1].Play();

        // For every transport, the characters and the girl's shadow are shown here, after the
        // first two clips.
        m_CharactrolGirl.gameObject.SetActive(true);
        m_CharactrolGirl.Shadow.gameObject.SetActive(true);
        m_CharactrolBoy.gameObject.SetActive(true);

        if (m_InGuide)
            CCFlurry.Count("FirstTimeFlow_8_Prom_Voting_Game_Started");

        CCFlurry.Count("Prom_Voting_Game_Started");

        // Voting starts as the characters are revealed and runs alongside clips 2 to 5.
        m_VoteControl.Play(EnterScene);
        m_ShotParticle.Play();
        m_CharactrolBoy.Animation.PlayAnimation(m_GameData.CA_Entrance_04);
        m_CharactrolGirl.Animation.PlayAnimation(m_GameData.CA_Entrance_04);
        yield return m_CameraAnimaitons[2].Play();

        m_CharactrolBoy.Animation.PlayAnimation(m_GameData.CA_Entrance_05);
        m_CharactrolGirl.Animation.PlayAnimation(m_GameData.CA_Entrance_05);
        yield return m_CameraAnimaitons[3].Play();

        m_CharactrolBoy.Animation.PlayAnimation(m_GameData.CA_Entrance_06);
        m_CharactrolGirl.Animation.PlayAnimation(m_GameData.CA_Entrance_06);
        yield return m_CameraAnimaitons[4].Play();

        // Runs twice; the talk guide, which enters the party scene when finished, is created only
        // on the last pass.
        for (int i = 0; i < 2; i++)
        {
            m_CharactrolBoy.Animation.PlayAnimation(m_GameData.CA_Entrance_Boy_07);
            m_CharactrolGirl.Animation.PlayAnimation(m_GameData.CA_Entrance_Girl_07);
            yield return StartCoroutine(m_CameraAnimaitons[5].Play());
            if (i < 1) continue;

            TalkGuideControl m_Talk = TalkGuideControl.Create();
            m_Talk.PlayTalk("guide_party_entrance_03");
            // This runs when the talk ends, so the score written is whatever the vote control
            // reports at that moment.
            m_Talk.onFinished = () =>
            {
                PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, m_VoteControl.GetScore());
                GameMainController.EnterScene(GameSceneID.Party);
            };
        }

    }

    private void EnterScene()
    {

    }



}
