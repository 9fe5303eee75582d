using System;
using System.IO;
using System.Linq;
using TabTale;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EntranceTests : GameTest
{
    private class ReadyAds : IRewardedAds
    {
        public bool IsAdReady()
        {
            return true;
        }
    }

    private CCButton m_ShootButton;
    private Transform m_VoteRoot;
    private GameObject m_Root;
    private SceneNextButton m_Next;

    private void BuildScene()
    {
        PartyEntranceData.Instance.transport = TransportType.None;
        PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, 0);
        PartyData.Instance.partyGod = false;
        GameData.Instance.ClearRvRelease();
        StarData.Instance.Clear();
        ShootKit.RegisterCharacters();
        ShootKit.RegisterTransition();
        RegisterPopups();

        foreach (TransportType transport in Enum.GetValues(typeof(TransportType)))
        {
            if (transport != TransportType.None)
            {
                Clip(ShootKit.Prefab(transport.GetPrefabsName()), 10f);
            }
        }

        GameObject root = new GameObject("PartyEntrance");
        root.SetActive(false);
        PartyEntranceSceneManager scene = root.AddComponent<PartyEntranceSceneManager>();
        PartyEntranceTransportControl entrance = root.AddComponent<PartyEntranceTransportControl>();
        Camera camera = ShootKit.Child<Camera>(root, "Camera");
        camera.gameObject.tag = "MainCamera";
        ShootKit.Set(scene, "m_CameraEaffect", camera.gameObject.AddComponent<RapidBlurEffect>());

        GameObject vote = ShootKit.Child(root, "Vote");
        PartyVoteControl voteControl = vote.AddComponent<PartyVoteControl>();
        m_VoteRoot = ShootKit.Child(vote, "Items").transform;
        ShootKit.Set(voteControl, "m_ProgressArray", Enumerable.Range(0, 5).Select(i => ShootKit.Child<Image>(vote, "Meter" + i)).ToArray());
        ShootKit.Set(voteControl, "m_ItemRoot", m_VoteRoot);
        ShootKit.Set(voteControl, "m_ShowRoot", ShootKit.Child(vote, "Show"));
        ShootKit.Set(voteControl, "m_ParticleEnd", ShootKit.Child(vote, "ParticleEnd").transform);
        ShootKit.Set(voteControl, "m_FireAudio", ShootKit.Child<AudioSource>(vote, "Fire"));
        ShootKit.Set(voteControl, "m_CameraShotAudio", ShootKit.Child<AudioSource>(vote, "Shot"));

        m_Next = ShootKit.Button<SceneNextButton>(root, GameButtonID.Scene_Next);
        m_ShootButton = ShootKit.Button<CCButton>(root, GameButtonID.Photo_Photoshot);
        ShootKit.Set(scene, "m_ShootButton", m_ShootButton.gameObject);
        ShootKit.Set(scene, "m_Camera_White", ShootKit.Child<RectTransform>(root, "White"));
        ShootKit.Set(scene, "m_VoteControl", voteControl);
        ShootKit.Set(scene, "m_NextButton", m_Next);

        CameraFlowerControl[] moves = new CameraFlowerControl[6];
        for (int i = 0; i < moves.Length; i++)
        {
            GameObject move = ShootKit.Child(root, "CameraMove" + i);
            Clip(move, 100f);
            moves[i] = move.AddComponent<CameraFlowerControl>();
            ShootKit.Set(moves[i], "m_MoveTrans", ShootKit.Child(move, "Move").transform);
            ShootKit.Set(moves[i], "m_LookTrans", ShootKit.Child(move, "Look").transform);
        }
        ShootKit.Set(entrance, "m_CameraAnimaitons", moves);
        ShootKit.Set(entrance, "m_VoteControl", voteControl);
        ShootKit.Set(entrance, "m_HomeButton", ShootKit.Child(root, "Home"));
        ShootKit.Set(entrance, "m_NextButton", m_Next);
        ShootKit.Set(entrance, "m_Particle", ShootKit.Child<ParticleSystem>(root, "Particle"));
        ShootKit.Set(entrance, "m_ShotParticle", ShootKit.Child<ParticleSystem>(root, "ShotParticle"));
        ShootKit.Set(entrance, "m_FireSound", ShootKit.Child<AudioSource>(root, "FireSound"));
        m_Root = root;
    }

    private static void Clip(GameObject obj, float length)
    {
        Animation animation = obj.AddComponent<Animation>();
        animation.clip = new AnimationClip { name = obj.name, length = length };
    }

    private static void RegisterPopups()
    {
        GameObject select = ShootKit.Prefab("Transport_Select");
        TransportSelectControl control = select.AddComponent<TransportSelectControl>();
        foreach (TransportType transport in Enum.GetValues(typeof(TransportType)))
        {
            if (transport != TransportType.None)
            {
                TransportItemButton button = ShootKit.Button<TransportItemButton>(select, GameButtonID.None);
                button.name = transport.ToString();
                ShootKit.Set(button, "m_Transport", transport);
                ShootKit.Set(button, "m_Selected", ShootKit.Child(button.gameObject, "Selected"));
                if (transport == TransportType.Car)
                {
                    ShootKit.Set(control, "defaultSelectButton", button);
                }
            }
        }

        GameObject state = ShootKit.Prefab("transport_button_state");
        DressButtonState stateControl = state.AddComponent<DressButtonState>();
        ShootKit.Set(stateControl, "m_FreeObj", ShootKit.Child(state, "Free"));
        ShootKit.Set(stateControl, "m_LockObj", ShootKit.Child(state, "Lock"));

        GameObject shoot = ShootKit.Prefab("entrance_shoot");
        ShootKit.Set(shoot.AddComponent<PartyEntranceShoot>(), "m_Picture", ShootKit.Child<Image>(shoot, "Picture"));

        ShootKit.Prefab("PartyEnterLimitPopup");
        ShootKit.Prefab(PlayerKey.Store_MiniStore);

        foreach (string path in new[] { "vote/PartyVoteItem_Add", "vote/PartyVoteItem_Reduce" })
        {
            GameObject item = ShootKit.Prefab(path);
            item.AddComponent<Image>();
            item.AddComponent<Rigidbody>();
            ShootKit.Set(item.AddComponent<PartyVoteItem>(), "m_IsAdd", path.EndsWith("Add"));
        }
        foreach (string path in new[] { "vote/PartyVoteItem_cool", "vote/PartyVoteItem_wow", "vote/PartyVoteItem_bad" })
        {
            ShootKit.Prefab(path).AddComponent<PartyVoteEffect>();
        }
        ShootKit.Prefab("vote/vote_particle");
        ShootKit.Prefab("vote/partyvote_effect");
    }

    private void OpenScene()
    {
        ShootKit.Open(GameSceneID.PartyEntrance, m_Root);
        Frames(30);
    }

    private static TransportItemButton Transport(TransportType transport)
    {
        return ShootKit.Popup("Transport_Select").GetComponentsInChildren<TransportItemButton>().First(b => b.transport == transport);
    }

    [Theory]
    [InlineData(TransportType.Horse, false)]
    [InlineData(TransportType.Car, false)]
    [InlineData(TransportType.Car, true)]
    public void ChosenTransportBringsTheCoupleToTheProm(TransportType transport, bool backKey)
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();
        Assert.False(m_ShootButton.gameObject.activeSelf);

        if (backKey)
        {
            Get<BackButtonService>().HandleBackButton();
        }
        else
        {
            ShootKit.Click(Transport(transport));
        }
        Frames(30);

        Assert.Null(ShootKit.Popup("Transport_Select"));
        Assert.Equal(transport, PartyEntranceData.Instance.transport);
        Animation arrival = UnityEngine.Object.FindObjectsOfType<Animation>().First(a => a.name == transport.GetPrefabsName());
        Assert.True(arrival.IsPlaying(arrival.clip.name));
        Transform characters = Get<CCCharacterManager>().transform;
        Assert.Contains(Enumerable.Range(0, characters.childCount), i => characters.GetChild(i).GetComponent<CCCharacterControl>()?.CharacterID == GameCharacterID.Boy);
        Assert.True(m_ShootButton.gameObject.activeSelf);
    }

    [Fact]
    public void LockedTransportOffersTheStoreWhenNoAdIsReady()
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();

        ShootKit.Click(Transport(TransportType.Airplane));
        Frames(30);

        Assert.NotNull(ShootKit.Popup(PlayerKey.Store_MiniStore));
        Assert.NotNull(ShootKit.Popup("Transport_Select"));
        Assert.Equal(TransportType.None, PartyEntranceData.Instance.transport);
    }

    [Fact]
    public void WatchedAdUnlocksALockedTransport()
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        ((strange.extensions.context.impl.CrossContext)strange.extensions.context.impl.Context.firstContext).injectionBinder.ReBind<IRewardedAds>().ToValue(new ReadyAds());
        OpenScene();
        GameElementData requested = null;
        Get<RequestRewardedAdsSignal>().AddOnce(data => requested = data);

        ShootKit.Click(Transport(TransportType.Gharry));
        Assert.NotNull(requested);
        Assert.Equal(TransportType.None, PartyEntranceData.Instance.transport);

        Get<RewardedAdResultSignal>().Dispatch(true, requested);
        ShootKit.Click(Transport(TransportType.Gharry));
        Frames(30);

        Assert.Null(ShootKit.Popup(PlayerKey.Store_MiniStore));
        Assert.Equal(TransportType.Gharry, PartyEntranceData.Instance.transport);
    }

    [Theory]
    [InlineData("+++-", 32)]
    [InlineData("--+", 16)]
    [InlineData("++++++", 80)]
    public void RedCarpetVotesGoToThePartyLikeScore(string taps, int score)
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();

        foreach (char tap in taps)
        {
            PartyVoteItem bubble = tap == '+' ? PartyVoteItem.CreateAddItem(m_VoteRoot) : PartyVoteItem.CreateReduceItem(m_VoteRoot);
            Frames(1);
            bubble.OnPointerDown(null);
            bubble.OnPointerDown(null);
            Frames(10);
        }
        ShootKit.Click(m_Next);

        Assert.Equal(score, PartyData.Instance.GetCategoryScore(PartyScoreCategory.Like));
        Assert.Empty(m_VoteRoot.GetComponentsInChildren<PartyVoteItem>());
    }

    [Fact]
    public void EntrancePhotoIsSavedWhileTheGameWaits()
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();
        ShootKit.Click(Transport(TransportType.Horse));
        Frames(30);

        ShootKit.Click(m_ShootButton);
        Frames(10);

        Assert.NotNull(ShootKit.Popup("entrance_shoot").GetComponent<PartyEntranceShoot>());
        Assert.StartsWith("PartyEntrance_Photo_", Path.GetFileName(Assert.Single(ShootKit.Pictures())));
        Assert.Equal(0f, Time.timeScale);

        Get<BackButtonService>().HandleBackButton();
        Frames(30);
        Assert.Null(ShootKit.Popup("entrance_shoot"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LockedEntranceOffersTransportsOnlyOnceTheDancePackIsBought()
    {
        BuildScene();
        OpenScene();
        Assert.NotNull(ShootKit.Popup("PartyEnterLimitPopup"));
        Assert.Null(ShootKit.Popup("Transport_Select"));

        Get<OnPopupClosedSingnal>().Dispatch("PartyEnterLimitPopup");
        Assert.Null(ShootKit.Popup("Transport_Select"));

        ShootKit.Buy(GameProductID.UltimateDance);
        Get<OnPopupClosedSingnal>().Dispatch("PartyEnterLimitPopup");
        Assert.NotNull(ShootKit.Popup("Transport_Select"));
    }
}
