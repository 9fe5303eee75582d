/*
 * Builds the prom entrance scene by hand and tests its flow: the transport select popup, and
 * locked transports offered through the store or a rewarded ad. It also tests the arrival
 * animation, vote bubbles scored into the party Like category, the entrance photo, the closing
 * talk and the dance-pack lock. BuildScene resets the shared singletons (transport, Like score,
 * partyGod, released rewarded items, stars), registers the popup prefabs and wires the scene root.
 * OpenScene opens the scene and waits 30 frames. Most tests set the current stars to the needed
 * count before opening. The last test opens without doing so and expects the limit popup until the
 * dance pack is bought.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TabTale.Publishing;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EntranceTests : GameTest
{
    /// <summary>
    /// Reports an ad as always ready; it is bound in place of IRewardedAds for the ad test.
    /// </summary>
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
        // The singletons outlive each test, so they are reset before every build.
        PartyEntranceData.Instance.transport = TransportType.None;
        PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, 0);
        PartyData.Instance.partyGod = false;
        GameData.Instance.ClearRvRelease();
        StarData.Instance.Clear();
        SceneKit.RegisterCharacters();
        SceneKit.Transition();
        RegisterPopups();

        foreach (TransportType transport in Enum.GetValues(typeof(TransportType)))
        {
            // Every transport except None gets a prefab with a 10-second clip named after the
            // prefab, which the arrival test looks for.
            if (transport != TransportType.None)
            {
                Clip(SceneKit.Prefab(transport.GetPrefabsName()), 10f);
            }
        }

        PartyEntranceSceneManager scene = SceneKit.Asleep<PartyEntranceSceneManager>(null, "PartyEntrance");
        GameObject root = scene.gameObject;
        PartyEntranceTransportControl entrance = root.AddComponent<PartyEntranceTransportControl>();
        SceneKit.Set(scene, "m_CameraEaffect", SceneKit.Cameras(root).gameObject.AddComponent<RapidBlurEffect>());

        GameObject vote = SceneKit.Child(root, "Vote");
        PartyVoteControl voteControl = vote.AddComponent<PartyVoteControl>();
        m_VoteRoot = SceneKit.Child(vote, "Items").transform;
        // The vote meter has five images, Meter0 to Meter4.
        SceneKit.Set(voteControl, "m_ProgressArray", Enumerable.Range(0, 5).Select(i => SceneKit.Child<Image>(vote, "Meter" + i)).ToArray());
        SceneKit.Set(voteControl, "m_ItemRoot", m_VoteRoot);
        SceneKit.Set(voteControl, "m_ShowRoot", SceneKit.Child(vote, "Show"));
        SceneKit.Set(voteControl, "m_ParticleEnd", SceneKit.Child(vote, "ParticleEnd").transform);
        SceneKit.Set(voteControl, "m_FireAudio", SceneKit.Child<AudioSource>(vote, "Fire"));
        SceneKit.Set(voteControl, "m_CameraShotAudio", SceneKit.Child<AudioSource>(vote, "Shot"));

        m_Next = ShootKit.Button<SceneNextButton>(root, GameButtonID.Scene_Next);
        m_ShootButton = ShootKit.Button<CCButton>(root, GameButtonID.Photo_Photoshot);
        SceneKit.Set(scene, "m_ShootButton", m_ShootButton.gameObject);
        SceneKit.Set(scene, "m_Camera_White", SceneKit.Child<RectTransform>(root, "White"));
        SceneKit.Set(scene, "m_VoteControl", voteControl);
        SceneKit.Set(scene, "m_NextButton", m_Next);

        // Six camera moves, each with a 100-second clip; the closing-talk test shortens them to 1
        // second.
        CameraFlowerControl[] moves = new CameraFlowerControl[6];
        for (int i = 0; i < moves.Length; i++)
        {
            GameObject move = SceneKit.Child(root, "CameraMove" + i);
            Clip(move, 100f);
            moves[i] = move.AddComponent<CameraFlowerControl>();
            SceneKit.Set(moves[i], "m_MoveTrans", SceneKit.Child(move, "Move").transform);
            SceneKit.Set(moves[i], "m_LookTrans", SceneKit.Child(move, "Look").transform);
        }
        SceneKit.Set(entrance, "m_CameraAnimaitons", moves);
        SceneKit.Set(entrance, "m_VoteControl", voteControl);
        SceneKit.Set(entrance, "m_HomeButton", SceneKit.Child(root, "Home"));
        SceneKit.Set(entrance, "m_NextButton", m_Next);
        SceneKit.Set(entrance, "m_Particle", SceneKit.Child<ParticleSystem>(root, "Particle"));
        SceneKit.Set(entrance, "m_ShotParticle", SceneKit.Child<ParticleSystem>(root, "ShotParticle"));
        SceneKit.Set(entrance, "m_FireSound", SceneKit.Child<AudioSource>(root, "FireSound"));
        m_Root = root;
    }

    private static void Clip(GameObject obj, float length)
    {
        Animation animation = obj.AddComponent<Animation>();
        // The clip takes the object's name, which lets the arrival test find the Animation by
        // name.
        animation.clip = new AnimationClip { name = obj.name, length = length };
    }

    private static void RegisterPopups()
    {
        GameObject select = SceneKit.Prefab("Transport_Select");
        TransportSelectControl control = select.AddComponent<TransportSelectControl>();
        foreach (TransportType transport in Enum.GetValues(typeof(TransportType)))
        {
            if (transport != TransportType.None)
            {
                TransportItemButton button = ShootKit.Button<TransportItemButton>(select, GameButtonID.None);
                // Each button is named after its transport. Car is the default select button, and
                // the back-key row expects Car, so the back key chooses the default.
                button.name = transport.ToString();
                SceneKit.Set(button, "m_Transport", transport);
                SceneKit.Set(button, "m_Selected", SceneKit.Child(button.gameObject, "Selected"));
                if (transport == TransportType.Car)
                {
                    SceneKit.Set(control, "defaultSelectButton", button);
                }
            }
        }

        SceneKit.Lock<DressButtonState>(SceneKit.Prefab("transport_button_state"));

        GameObject shoot = SceneKit.Prefab("entrance_shoot");
        SceneKit.Set(shoot.AddComponent<PartyEntranceShoot>(), "m_Picture", SceneKit.Child<Image>(shoot, "Picture"));

        SceneKit.Prefab("PartyEnterLimitPopup");
        SceneKit.Prefab(PlayerKey.Store_MiniStore);

        foreach (string path in new[] { "vote/PartyVoteItem_Add", "vote/PartyVoteItem_Reduce" })
        {
            GameObject item = SceneKit.Prefab(path);
            item.AddComponent<Image>();
            item.AddComponent<Rigidbody>();
            // m_IsAdd is true only for the path that ends in "Add".
            SceneKit.Set(item.AddComponent<PartyVoteItem>(), "m_IsAdd", path.EndsWith("Add"));
        }
        foreach (string path in new[] { "vote/PartyVoteItem_cool", "vote/PartyVoteItem_wow", "vote/PartyVoteItem_bad" })
        {
            SceneKit.Prefab<PartyVoteEffect>(path);
        }
        SceneKit.Prefab("vote/vote_particle");
        SceneKit.Prefab("vote/partyvote_effect");
    }

    private void OpenScene()
    {
        SceneKit.Open(GameSceneID.PartyEntrance, m_Root);
        Frames(30);
    }

    private static TransportItemButton Transport(TransportType transport)
    {
        // First throws if the popup has no button for the transport.
        return ShootKit.Popup("Transport_Select").GetComponentsInChildren<TransportItemButton>().First(b => b.transport == transport);
    }

    [Theory]
    [InlineData(TransportType.Horse, false)]
    [InlineData(TransportType.Car, true)]
    public void ChosenTransportBringsTheCoupleToTheProm(TransportType transport, bool backKey)
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();
        // The shoot button stays hidden until a transport has arrived.
        Assert.False(m_ShootButton.gameObject.activeSelf);

        if (backKey)
        {
            Get<BackButtonService>().HandleBackButton();
        }
        else
        {
            SceneKit.Click(Transport(transport));
        }
        Frames(30);

        Assert.Null(ShootKit.Popup("Transport_Select"));
        Assert.Equal(transport, PartyEntranceData.Instance.transport);
        // The arrival is checked by finding the Animation named after the transport's prefab and
        // checking that it is playing.
        Animation arrival = UnityEngine.Object.FindObjectsOfType<Animation>().First(a => a.name == transport.GetPrefabsName());
        Assert.True(arrival.IsPlaying(arrival.clip.name));
        // The groom is read from a private field. After arrival he has no parent, so loading Map
        // destroys him. Unity's overloaded == reports a destroyed object as null, which
        // Assert.Null would not detect.
        CCCharacterControl groom = SceneKit.Get<CCCharacterControl>(m_Root.GetComponent<PartyEntranceTransportControl>(), "m_CharactrolBoy");
        Assert.Null(groom.transform.parent);
        Assert.True(m_ShootButton.gameObject.activeSelf);
        Application.LoadLevel("Map");
        Frames(1);
        Assert.True(groom == null);
    }

    [Fact]
    public void LockedTransportOffersTheStoreWhenNoAdIsReady()
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();

        // With no ad ready, clicking locked Airplane opens the mini store over the select popup,
        // which stays open, and no transport is chosen.
        SceneKit.Click(Transport(TransportType.Airplane));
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
        InjectionBinder.ReBind<IRewardedAds>().ToValue(new ReadyAds());
        OpenScene();
        GameElementData requested = null;
        // AddOnce captures the element data that the click asks an ad for, and only for one
        // dispatch.
        Get<RequestRewardedAdsSignal>().AddOnce(data => requested = data);

        // The first click on locked Gharry only requests an ad. A successful result for that same
        // data unlocks it, so the second click chooses Gharry without the store.
        SceneKit.Click(Transport(TransportType.Gharry));
        Assert.NotNull(requested);
        Assert.Equal(TransportType.None, PartyEntranceData.Instance.transport);

        Get<RewardedAdResultSignal>().Dispatch(true, requested);
        SceneKit.Click(Transport(TransportType.Gharry));
        Frames(30);

        Assert.Null(ShootKit.Popup(PlayerKey.Store_MiniStore));
        Assert.Equal(TransportType.Gharry, PartyEntranceData.Instance.transport);
    }

    /// <summary>
    /// Each '+' creates an add bubble and each '-' a reduce bubble, and each bubble is pressed
    /// twice. The rows give the Like score that clicking Next must leave.
    /// </summary>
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
        SceneKit.Click(m_Next);

        Assert.Equal(score, PartyData.Instance.GetCategoryScore(PartyScoreCategory.Like));
        // No vote bubbles may remain once Next has been clicked.
        Assert.Empty(m_VoteRoot.GetComponentsInChildren<PartyVoteItem>());
    }

    [Fact]
    public void EntrancePhotoIsSavedWhileTheGameWaits()
    {
        BuildScene();
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();
        SceneKit.Click(Transport(TransportType.Horse));
        Frames(30);

        SceneKit.Click(m_ShootButton);
        Frames(10);

        // Taking the photo opens entrance_shoot, saves one picture named PartyEntrance_Photo_… and
        // stops time.
        Assert.NotNull(ShootKit.Popup("entrance_shoot").GetComponent<PartyEntranceShoot>());
        Assert.StartsWith("PartyEntrance_Photo_", Path.GetFileName(Assert.Single(ShootKit.Pictures())));
        Assert.Equal(0f, Time.timeScale);

        // The back key closes the photo popup and sets the time scale back to 1.
        Get<BackButtonService>().HandleBackButton();
        Frames(30);
        Assert.Null(ShootKit.Popup("entrance_shoot"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ArrivalEndsWithOneTalkThatLeadsToTheParty()
    {
        BuildScene();
        SceneKit.TalkPrefabs("right_003");
        foreach (CameraFlowerControl move in m_Root.GetComponentsInChildren<CameraFlowerControl>(true))
        {
            // The camera clips are shortened to 1 second so the moves finish within the loop's 600
            // frames (60 rounds of 10).
            move.GetComponent<Animation>().clip.length = 1f;
        }
        StarData.Instance.CurStar = StarData.Instance.NeedStarCount;
        OpenScene();
        SceneKit.Click(Transport(TransportType.Car));

        // The player reads the vote's talk; the closing talks are counted as they show.
        TalkItemData closing = StoryData.Instance.GetStory(StoryData.guide_party_entrance_03)[0];
        int most = 0;
        for (int i = 0; i < 60; i++)
        {
            Frames(10);
            TalkGuideControl[] talks = UnityEngine.Object.FindObjectsOfType<TalkGuideControl>();
            // Counts the talks whose first entry is the closing story item. While none is showing,
            // every open talk is clicked on so the earlier talks advance.
            int closings = talks.Count(t => SceneKit.Get<List<TalkItemData>>(t, "m_Datas")[0] == closing);
            most = Math.Max(most, closings);
            if (closings == 0)
            {
                Array.ForEach(talks, t => SceneKit.Click(t.transform.Find("Next").GetComponent<CCButton>()));
            }
        }

        // The closing talk must have appeared, and never more than one copy at a time.
        Assert.Equal(1, most);
    }

    [Fact]
    public void LockedEntranceOffersTransportsOnlyOnceTheDancePackIsBought()
    {
        BuildScene();
        OpenScene();
        // Before the dance pack is bought, the limit popup shows instead of the transports, and
        // closing it brings up nothing.
        Assert.NotNull(ShootKit.Popup("PartyEnterLimitPopup"));
        Assert.Null(ShootKit.Popup("Transport_Select"));

        Get<OnPopupClosedSingnal>().Dispatch("PartyEnterLimitPopup");
        Assert.Null(ShootKit.Popup("Transport_Select"));

        SceneKit.Buy(GameProductID.UltimateDance);
        // Once the dance pack is bought, closing the limit popup brings up the transport select
        // popup.
        Get<OnPopupClosedSingnal>().Dispatch("PartyEnterLimitPopup");
        Assert.NotNull(ShootKit.Popup("Transport_Select"));
    }
}
