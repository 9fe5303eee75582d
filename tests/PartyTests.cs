/*
 * Plays the party scene from stage design through dance design, performance, recording, scoring
 * and prize. OpenParty builds the whole party UI in code on top of DanceKit's replay popup and
 * opens it. Helpers then click buttons by GameButtonID, choose a floor and tap moves into dance
 * slots, while DanceKit.Seconds moves time on for the performance. xUnit makes a new PartyTests
 * for each test, and the constructor clears the shared singletons; tests read PartyData.Instance
 * for the current DanceStep, scores and counts.
 */
using System;
using System.IO;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartyTests : GameTest
{
    private GameObject m_Root;
    private DesignDanceSkillItemView[] m_Moves;

    public PartyTests()
    {
        DanceKit.FreshData();
    }

    /// <summary>
    /// Category and item button prefabs with lock state, one AudioSource prefab per item of the
    /// background, floor, audio and music categories, and scene effect 1.
    /// </summary>
    private static void RegisterPartyPrefabs()
    {
        PartyCategoryButton category = SceneKit.Prefab<PartyCategoryButton>("button/PartyCategoryButton");
        SceneKit.Parts(category, category.gameObject, "m_Icon", "m_IconSelected", "m_Bg");
        PartyItemButton item = SceneKit.Prefab<PartyItemButton>("button/PartyItemButton");
        SceneKit.Parts(item, item.gameObject, "m_Icon", "m_Selected");
        SceneKit.Lock<DressButtonState>(SceneKit.Prefab("dress_button_state"));
        foreach (PartyCategory stage in new[] { PartyCategory.Bg, PartyCategory.Floor, PartyCategory.Audio, PartyCategory.Music })
        {
            for (int i = 1; i <= stage.GetCount(); i++)
            {
                SceneKit.Prefab<AudioSource>(stage.GetItemScenePrefabsName(i));
            }
        }
        SceneKit.Prefab(PartyCategory.SceneEffect.GetItemScenePrefabsName(1));
    }

    private void OpenParty()
    {
        RegisterPartyPrefabs();
        DanceKit.VideoPlayer();
        PartySceneManager party = SceneKit.Asleep<PartySceneManager>(null, "Party");
        m_Root = party.gameObject;
        // Tagged so code looking up the main and UI cameras by tag finds them.
        SceneKit.Child<Camera>(m_Root, "Camera").gameObject.tag = "MainCamera";
        SceneKit.Child<Camera>(m_Root, "UICamera").gameObject.tag = "UICamera";
        GameObject canvas = SceneKit.Child<CanvasScaler>(m_Root, "Canvas").gameObject;
        canvas.AddComponent<Canvas>();
        canvas.tag = "Canvas_UI";
        SceneKit.Parts(party, canvas, "animPlayProcessUI", "tipEffect", "cameraAnimParent", "JudjeParent", "environmentParent", "m_BackButton", "layoutControl");
        // One progress bar per dance slot.
        for (int i = 0; i < PartyData.DanceListCount; i++)
        {
            SceneKit.Child<Image>(canvas.transform.Find("animPlayProcessUI").gameObject, "Bar" + i);
        }
        GameObject rig = SceneKit.Child<Animator>(canvas.transform.Find("cameraAnimParent").gameObject, "Rig").gameObject;
        SceneKit.Child(rig, "Camera001");
        SceneKit.Child(rig, "Camera001.Target");
        GameObject judge = canvas.transform.Find("JudjeParent").gameObject;
        SceneKit.Child(judge, "Video");
        SceneKit.Child<Text>(SceneKit.Child(judge, "Score"), "Text_Content");
        foreach (GameButtonID id in new[] { GameButtonID.Scene_Next, GameButtonID.Party_ShowVideo, GameButtonID.Party_PlayDance, GameButtonID.Party_BackToDesignStage })
        {
            SceneKit.Button<CCButton>(canvas, id);
        }

        PartyLyoutControl layout = canvas.transform.Find("layoutControl").GetComponent<PartyLyoutControl>();
        SceneKit.Parts(layout, canvas, "m_ScrollCategory", "m_ScrollItem", "m_SceneRoot", "m_SceneBackground", "m_SceneDecorate", "m_SceneStage", "m_Scene_light",
            "environmentParent", "homeButton", "designStageMainUIPanel");
        foreach (string scroll in new[] { "m_ScrollCategory", "m_ScrollItem" })
        {
            // The Grid is a child of the scroll object, so its parent, the scroll, gets the
            // ScrollRect.
            SceneKit.Child<GridLayoutGroup>(canvas.transform.Find(scroll).gameObject, "Grid").transform.parent.gameObject.AddComponent<ScrollRect>();
        }
        layout.m_Scene_music = SceneKit.Child<AudioSource>(canvas, "Music").gameObject;
        SceneKit.Parts(layout, SceneKit.Child(canvas, "Next"), "nextStepButton");

        DesignDanceManager design = SceneKit.Child<DesignDanceManager>(canvas, "Design");
        SceneKit.Parts(design, canvas, "danceListParent", "skillListParent", "effectParent", "particleEffect");
        design.PlayAnimStepButton = canvas.transform.Find("Party_PlayDance").gameObject;
        design.BackToDesignStageButton = canvas.transform.Find("Party_BackToDesignStage").GetComponent<CCButton>();
        design.okButton = SceneKit.Button<CCButton>(canvas, GameButtonID.None, "Ok").gameObject;
        SceneKit.Child(design.okButton, "Hint");
        GameObject grid = SceneKit.Child<GridLayoutGroup>(SceneKit.Child<ScrollRect>(design.skillListParent, "Scroll").gameObject, "Grid").gameObject;
        SceneKit.Child(grid, "image_hand");
        // m_Moves holds animations 0, 1, 2, 10 and 11 at indices 0 to 4, so DesignDance(3) taps
        // animation 10; only animations below 10 are never locked.
        m_Moves = new[] { 0, 1, 2, 10, 11 }.Select(anim =>
        {
            DesignDanceSkillItemView move = SceneKit.Child<Image>(grid, "Move" + anim).gameObject.AddComponent<DesignDanceSkillItemView>();
            move.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            move.targetAnimIndex = anim;
            move.neverLocked = anim < 10;
            SceneKit.Parts(move, move.gameObject, "targetMoveObj", "mLockekObj");
            move.selectEffectObj = SceneKit.Child<Image>(move.gameObject, "Select").gameObject;
            return move;
        }).ToArray();
        for (int i = 0; i < PartyData.DanceListCount; i++)
        {
            DesignDanceListItemView slot = SceneKit.Child<Image>(design.danceListParent, "Slot" + i).gameObject.AddComponent<DesignDanceListItemView>();
            SceneKit.Set(slot, "targetIndex", i);
            // Only the first four slots are never locked.
            slot.neverLocked = i < 4;
            SceneKit.Parts(slot, slot.gameObject, "lockEffectObj", "tipEffectObj", "selectEffectObj", "deleteButton");
        }

        PartyEffectControl effects = m_Root.AddComponent<PartyEffectControl>();
        SceneKit.Parts(effects, canvas, "mainPanel", "PauseButton", "m_BodyEffect", "m_SceneEffect", "m_SceneLight", "m_Interactive", "m_CategoryRoot", "effectParent");
        SceneKit.Set(effects, "m_BackButton", canvas.transform.Find("m_BackButton").gameObject);
        PartyCategoryButton sceneEffects = SceneKit.Button<PartyCategoryButton>(canvas.transform.Find("m_CategoryRoot").gameObject, GameButtonID.None);
        SceneKit.Set(sceneEffects, "m_Category", PartyCategory.SceneEffect);
        SceneKit.Parts(sceneEffects, sceneEffects.gameObject, "m_Icon", "m_IconSelected", "m_Bg");
        // The scene-effect button the performance test clicks, set to scene effect 1.
        PartyEffectButton effect = SceneKit.Button<PartyEffectButton>(canvas.transform.Find("m_SceneEffect").gameObject, GameButtonID.None, "Effect");
        SceneKit.Set(effect, "category", PartyCategory.SceneEffect);
        SceneKit.Set(effect, "index", 1);
        SceneKit.Open(GameSceneID.Party, m_Root);
        Frames(30);
    }

    private T Find<T>(Func<T, bool> which) where T : Component
    {
        // First throws if no child component matches.
        return m_Root.GetComponentsInChildren<T>().First(which);
    }

    private void Click(GameButtonID id)
    {
        SceneKit.Click(Find<CCButton>(b => b.ButtonID == id));
    }

    private void ChooseFloor(int index)
    {
        SceneKit.Click(Find<PartyCategoryButton>(b => b.category == PartyCategory.Floor));
        Frames(30);
        SceneKit.Click(Find<PartyItemButton>(b => b.m_index == index));
        Frames(5);
    }

    /// <summary>
    /// Next moves the party to dance design; each move is pressed and released, with 15 frames
    /// before the next tap.
    /// </summary>
    private void DesignDance(params int[] moves)
    {
        Click(GameButtonID.Scene_Next);
        Frames(10);
        foreach (int move in moves)
        {
            PointerEventData tap = new PointerEventData(EventSystem.current);
            m_Moves[move].OnPointerDown(tap);
            m_Moves[move].OnPointerUp(tap);
            Frames(15);
        }
    }

    private static int Score(PartyScoreCategory category)
    {
        return PartyData.Instance.GetCategoryScore(category);
    }

    [Fact]
    public void StageTakesTheChosenFreeItemOfItsCategory()
    {
        OpenParty();
        ChooseFloor(3);
        // Picking floor 2 after floor 3 leaves floor 3 on the stage.
        ChooseFloor(2);

        Assert.Equal(DanceStep.DesignStage, PartyData.Instance.curDanceStep);
        Assert.Equal(3, m_Root.GetComponentInChildren<PartyLyoutControl>().PartyDict[PartyCategory.Floor]);
        string[] onStage = m_Root.GetComponentsInChildren<Transform>().Select(t => t.name).ToArray();
        Assert.Contains(PartyCategory.Floor.GetItemScenePrefabsName(3), onStage);
        Assert.DoesNotContain(PartyCategory.Floor.GetItemScenePrefabsName(2), onStage);
    }

    [Theory]
    [InlineData(false, new[] { 0, 1, 2, 0, -1, -1, -1, -1 })]
    [InlineData(true, new[] { 0, 1, 2, 1, 0, -1, -1, -1 })]
    public void TappedMovesFillTheUnlockedSlotsInOrder(bool slotsBought, int[] slots)
    {
        OpenParty();
        if (slotsBought)
        {
            SceneKit.Buy(GameProductID.DanceTime);
        }
        // Taps animations 0, 1, 10, 2, 1 and 0; -1 marks an empty slot. In the bought row six taps
        // give five entries, with animation 10 adding none.
        DesignDance(0, 1, 3, 2, 1, 0);

        Assert.Equal(DanceStep.DesignDance, PartyData.Instance.curDanceStep);
        Assert.Equal(slots, PartyData.Instance.designDanceDataArray);
        // Slot 7's lock effect, the full flag and the OK button's raycast all show only while the
        // slots are not bought.
        Assert.Equal(!slotsBought, m_Root.GetComponentsInChildren<DesignDanceListItemView>()[7].lockEffectObj.activeSelf);
        Assert.Equal(!slotsBought, PartyData.Instance.designDanceIsFull);
        Assert.Equal(!slotsBought, m_Root.GetComponentInChildren<DesignDanceManager>().okButton.GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void DanceIsPerformedAndRecordedAsMyVideo()
    {
        OpenParty();
        ChooseFloor(3);
        DesignDance(0, 1, 2, 1);
        Click(GameButtonID.Party_PlayDance);
        // The scene effect is clicked three seconds into the dance; 24 more seconds bring the
        // party to Finished.
        DanceKit.Seconds(3);
        SceneKit.Click(m_Root.GetComponentInChildren<PartyEffectButton>());
        DanceKit.Seconds(24);

        Assert.Equal(DanceStep.Finished, PartyData.Instance.curDanceStep);
        RecordVideoData video = VideoData.Instance.AllVideosData.myDanceVideoData.Single();
        Assert.Equal(new[] { 0, 1, 2, 1 }, video.animOrderIndex);
        Assert.Contains(PartyCategory.Floor.GetItemScenePrefabsName(3), video.sceneModels);
        Assert.Equal(6, video.crewCharacterData.Count);
        Assert.Matches("^[1-9][0-9]*,6,1$", Assert.Single(video.danceEffectData));
        // Likes and the time factor are checked as ranges, and the save time to within a minute of
        // now.
        Assert.InRange(video.likesNum, 15, 40);
        Assert.InRange(video.timeBaseFactor, 60, 100);
        Assert.InRange((DateTime.Now - DateTime.Parse(video.saveTime)).TotalMinutes, 0, 1);
        Assert.Equal(1, video.showTimesIndex);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, video.preViewTexturePath)));
        Assert.Equal(video.saveTime, VideoData.Instance.AllVideosData.lastDanceVideoData.saveTime);
        Assert.Equal(1, PartyData.Instance.FinishedCount);
        // The party map guide is switched off once a party is finished.
        Assert.False(Get<GameRecordStateModel>().GetGuideEnable("firstguide_map_party"));
    }

    [Theory]
    [InlineData(1, 80, 20, 75, 337, 2)]
    [InlineData(2, 90, 20, 90, 717, 3)]
    [InlineData(4, 55, 50, 40, 130, 1)]
    [InlineData(6, -1, -1, -1, -1, -1)]
    public void PartyScoresFansAndTrophiesFollowThePartyCount(int party, int girl, int boy, int dance, int fans, int trophies)
    {
        // Party n has n-1 earlier parties counted as finished before it opens.
        for (int i = 1; i < party; i++)
        {
            PartyData.Instance.AddFinishedCount();
        }
        OpenParty();
        DesignDance(0, 1, 2, 1);
        Click(GameButtonID.Party_PlayDance);
        DanceKit.Seconds(27);

        int total = PartyData.Instance.CategoryTotalScore();
        if (girl < 0)
        {
            // In the last row each style and dance score lies in 40 to 70, so the expected values
            // are computed from the actual scores.
            Assert.All(new[] { PartyScoreCategory.GirlStyle, PartyScoreCategory.BoyStyle, PartyScoreCategory.Dance }, c => Assert.InRange(Score(c), 40, 70));
            girl = Score(PartyScoreCategory.GirlStyle);
            boy = Score(PartyScoreCategory.BoyStyle);
            dance = Score(PartyScoreCategory.Dance);
            // Integer arithmetic: a total of 180 at party 6 gives 5 + 180000 / 400 + 60 = 515
            // fans, and 2 trophies since 180 is over 150.
            fans = 5 + total * 1000 / 400 + party * 10;
            trophies = total <= 150 ? 1 : 2;
        }
        // The like score is 20 in every row.
        Assert.Equal(new[] { girl, boy, dance, 20 }, new[] { PartyScoreCategory.GirlStyle, PartyScoreCategory.BoyStyle, PartyScoreCategory.Dance, PartyScoreCategory.Like }.Select(Score));
        Assert.Equal(fans, GameData.Instance.CharacterFans);
        Assert.Equal(fans - 5, PartyData.Instance.CurShowAddFunsNum);
        Assert.Equal(trophies, PartyData.Instance.TrophiesNum);
    }

    [Fact]
    public void ResultsLeadThroughTheVoteAndTheScoreToThePrize()
    {
        SaveVideoPopup saved = SceneKit.Prefab<SaveVideoPopup>("ShowViewVideoUIPrefab");
        SceneKit.Parts(saved, saved.gameObject, "mainTexture", "flyTexture", "flyTarget", "mainPanel");
        GameObject store = SceneKit.Prefab("store_fullversion");
        store.AddComponent<CCPopupView>().popupkey = "store_fullversion";
        SceneKit.Button<CCButton>(store, GameButtonID.Popup_Close);
        SceneKit.Mesh(SceneKit.Prefab("getpride/girl_crown"), "Crown");
        SceneKit.Mesh(SceneKit.Prefab("getpride/boy_crown"), "Crown");
        SceneKit.Prefab<Animator>("getpride/bouquets");
        SceneKit.Prefab<ParticleSystem>("CongratulationParticleParent");
        OpenParty();
        PartySceneManager party = m_Root.GetComponent<PartySceneManager>();
        // The score and prize panels are made inactive, wired into the party manager, and only the
        // prize panel is then activated.
        PartyScoreControl score = SceneKit.Asleep<PartyScoreControl>(m_Root, "Score");
        SceneKit.Set(party, "scoreControl", score);
        SceneKit.Parts(score, score.gameObject, "addFunsNum", "closeButton");
        GameObject[] stars = { SceneKit.Child(score.gameObject, "1"), SceneKit.Child(score.gameObject, "2"), SceneKit.Child(score.gameObject, "3") };
        SceneKit.Set(score, "m_Stars", stars);
        SceneKit.Button<CCButton>(score.gameObject, GameButtonID.Popup_Close);
        PartyBouquesePanel prize = SceneKit.Asleep<PartyBouquesePanel>(m_Root, "Prize");
        SceneKit.Set(party, "bouquesePanel", prize);
        SceneKit.Parts(prize, prize.gameObject, "floorPanel", "guideHand", "guideTarge", "flowerButton");
        FlowerDragButton flower = prize.transform.Find("flowerButton").GetComponent<FlowerDragButton>();
        flower.gameObject.AddComponent<Image>();
        // The flower starts away from the panel, so the later drag carries it to the panel's
        // position.
        flower.transform.localPosition = new Vector3(300, -200, 0);
        SceneKit.Set(prize, "flower", flower.gameObject);
        SceneKit.Set(prize, "guideHandSprite", new Sprite[1]);
        SceneKit.Set(prize, "animSpeed", 10f);
        prize.gameObject.SetActive(true);

        DesignDance(0, 1, 2, 1);
        Click(GameButtonID.Party_PlayDance);
        // Thirty-two seconds take the party to the view-video step.
        DanceKit.Seconds(32);
        Assert.Equal(DanceStep.ViewVideo, PartyData.Instance.curDanceStep);
        Click(GameButtonID.Party_ShowVideo);
        DanceKit.Seconds(1);
        Assert.True(PartyData.Instance.isPlayingRecord);
        // Votes with the third star, VotingStar2.
        SceneKit.Click(GameObject.Find("VotingStar2").GetComponent<CCButton>());
        DanceKit.Seconds(30);

        Assert.Equal(DanceStep.ShowFinalScore, PartyData.Instance.curDanceStep);
        // The first two score stars end at full scale and the third does not.
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.transform.localScale == Vector3.one));
        Assert.Contains("332", score.GetComponentInChildren<Text>().text);
        SceneKit.Click(score.GetComponentInChildren<CCButton>());
        DanceKit.Seconds(1);
        // Closes the store popup that follows the score.
        SceneKit.Click(UnityEngine.Object.FindObjectOfType<CCPopupView>().GetComponentInChildren<CCButton>());
        DanceKit.Seconds(2);
        Assert.Equal(DanceStep.GetPride, PartyData.Instance.curDanceStep);
        // The drag is placed where the prize panel appears through the UI camera.
        PointerEventData drag = new PointerEventData(EventSystem.current) { position = GameMainController.UICamera.WorldToScreenPoint(prize.transform.position) };
        flower.OnPointerDown(drag);
        flower.OnBeginDrag(drag);
        flower.OnDrag(drag);
        DanceKit.Seconds(5);

        // The girl's crown goes onto the dress and the back button shows.
        Assert.NotNull(Get<CCCharacterManager>().MainCharacter.Dress.GetDress("getpride/girl_crown"));
        Assert.True(m_Root.transform.Find("Canvas/m_BackButton").gameObject.activeSelf);
    }
}
