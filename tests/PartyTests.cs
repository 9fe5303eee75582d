using System;
using System.IO;
using System.Linq;
using TabTale;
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

    private static void RegisterPartyPrefabs()
    {
        PartyCategoryButton category = DanceKit.Prefab("button/PartyCategoryButton").AddComponent<PartyCategoryButton>();
        DanceKit.Parts(category, category.gameObject, "m_Icon", "m_IconSelected", "m_Bg");
        PartyItemButton item = DanceKit.Prefab("button/PartyItemButton").AddComponent<PartyItemButton>();
        DanceKit.Parts(item, item.gameObject, "m_Icon", "m_Selected");
        DressButtonState state = DanceKit.Prefab("dress_button_state").AddComponent<DressButtonState>();
        DanceKit.Parts(state, state.gameObject, "m_FreeObj", "m_LockObj");
        foreach (PartyCategory stage in new[] { PartyCategory.Bg, PartyCategory.Floor, PartyCategory.Audio, PartyCategory.Music })
        {
            for (int i = 1; i <= stage.GetCount(); i++)
            {
                DanceKit.Prefab(stage.GetItemScenePrefabsName(i)).AddComponent<AudioSource>();
            }
        }
        DanceKit.Prefab(PartyCategory.SceneEffect.GetItemScenePrefabsName(1));
    }

    private void OpenParty()
    {
        RegisterPartyPrefabs();
        DanceKit.VideoPlayer();
        m_Root = new GameObject("Party");
        m_Root.SetActive(false);
        PartySceneManager party = m_Root.AddComponent<PartySceneManager>();
        DanceKit.Child<Camera>(m_Root, "Camera").gameObject.tag = "MainCamera";
        DanceKit.Child<Camera>(m_Root, "UICamera").gameObject.tag = "UICamera";
        GameObject canvas = DanceKit.Child<CanvasScaler>(m_Root, "Canvas").gameObject;
        canvas.AddComponent<Canvas>();
        canvas.tag = "Canvas_UI";
        DanceKit.Parts(party, canvas, "animPlayProcessUI", "tipEffect", "cameraAnimParent", "JudjeParent", "environmentParent", "m_BackButton", "layoutControl");
        for (int i = 0; i < PartyData.DanceListCount; i++)
        {
            DanceKit.Child<Image>(canvas.transform.Find("animPlayProcessUI").gameObject, "Bar" + i);
        }
        GameObject rig = DanceKit.Child<Animator>(canvas.transform.Find("cameraAnimParent").gameObject, "Rig").gameObject;
        DanceKit.Child(rig, "Camera001");
        DanceKit.Child(rig, "Camera001.Target");
        GameObject judge = canvas.transform.Find("JudjeParent").gameObject;
        DanceKit.Child(judge, "Video");
        DanceKit.Child<Text>(DanceKit.Child(judge, "Score"), "Text_Content");
        foreach (GameButtonID id in new[] { GameButtonID.Scene_Next, GameButtonID.Party_ShowVideo, GameButtonID.Party_PlayDance, GameButtonID.Party_BackToDesignStage })
        {
            DanceKit.Button<CCButton>(canvas, id);
        }

        PartyLyoutControl layout = canvas.transform.Find("layoutControl").GetComponent<PartyLyoutControl>();
        DanceKit.Parts(layout, canvas, "m_ScrollCategory", "m_ScrollItem", "m_SceneRoot", "m_SceneBackground", "m_SceneDecorate", "m_SceneStage", "m_Scene_light",
            "environmentParent", "homeButton", "designStageMainUIPanel");
        foreach (string scroll in new[] { "m_ScrollCategory", "m_ScrollItem" })
        {
            DanceKit.Child<GridLayoutGroup>(canvas.transform.Find(scroll).gameObject, "Grid").transform.parent.gameObject.AddComponent<ScrollRect>();
        }
        layout.m_Scene_music = DanceKit.Child<AudioSource>(canvas, "Music").gameObject;
        DanceKit.Parts(layout, DanceKit.Child(canvas, "Next"), "nextStepButton");

        DesignDanceManager design = DanceKit.Child<DesignDanceManager>(canvas, "Design");
        DanceKit.Parts(design, canvas, "danceListParent", "skillListParent", "effectParent", "particleEffect");
        design.PlayAnimStepButton = canvas.transform.Find("Party_PlayDance").gameObject;
        design.BackToDesignStageButton = canvas.transform.Find("Party_BackToDesignStage").GetComponent<CCButton>();
        design.okButton = DanceKit.Button<CCButton>(canvas, GameButtonID.None, "Ok").gameObject;
        DanceKit.Child(design.okButton, "Hint");
        GameObject grid = DanceKit.Child<GridLayoutGroup>(DanceKit.Child<ScrollRect>(design.skillListParent, "Scroll").gameObject, "Grid").gameObject;
        DanceKit.Child(grid, "image_hand");
        m_Moves = new[] { 0, 1, 2, 10, 11 }.Select(anim =>
        {
            DesignDanceSkillItemView move = DanceKit.Child<Image>(grid, "Move" + anim).gameObject.AddComponent<DesignDanceSkillItemView>();
            move.GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            move.targetAnimIndex = anim;
            move.neverLocked = anim < 10;
            DanceKit.Parts(move, move.gameObject, "targetMoveObj", "mLockekObj");
            move.selectEffectObj = DanceKit.Child<Image>(move.gameObject, "Select").gameObject;
            return move;
        }).ToArray();
        for (int i = 0; i < PartyData.DanceListCount; i++)
        {
            DesignDanceListItemView slot = DanceKit.Child<Image>(design.danceListParent, "Slot" + i).gameObject.AddComponent<DesignDanceListItemView>();
            DanceKit.Set(slot, "targetIndex", i);
            slot.neverLocked = i < 4;
            DanceKit.Parts(slot, slot.gameObject, "lockEffectObj", "tipEffectObj", "selectEffectObj", "deleteButton");
        }

        PartyEffectControl effects = m_Root.AddComponent<PartyEffectControl>();
        DanceKit.Parts(effects, canvas, "mainPanel", "PauseButton", "m_BodyEffect", "m_SceneEffect", "m_SceneLight", "m_Interactive", "m_CategoryRoot", "effectParent");
        DanceKit.Set(effects, "m_BackButton", canvas.transform.Find("m_BackButton").gameObject);
        PartyCategoryButton sceneEffects = DanceKit.Button<PartyCategoryButton>(canvas.transform.Find("m_CategoryRoot").gameObject, GameButtonID.None);
        DanceKit.Set(sceneEffects, "m_Category", PartyCategory.SceneEffect);
        DanceKit.Parts(sceneEffects, sceneEffects.gameObject, "m_Icon", "m_IconSelected", "m_Bg");
        PartyEffectButton effect = DanceKit.Button<PartyEffectButton>(canvas.transform.Find("m_SceneEffect").gameObject, GameButtonID.None, "Effect");
        DanceKit.Set(effect, "category", PartyCategory.SceneEffect);
        DanceKit.Set(effect, "index", 1);
        DanceKit.Open(GameSceneID.Party, m_Root);
        Frames(30);
    }

    private T Find<T>(Func<T, bool> which) where T : Component
    {
        return m_Root.GetComponentsInChildren<T>().First(which);
    }

    private void Click(GameButtonID id)
    {
        DanceKit.Click(Find<CCButton>(b => b.ButtonID == id));
    }

    private void ChooseFloor(int index)
    {
        DanceKit.Click(Find<PartyCategoryButton>(b => b.category == PartyCategory.Floor));
        Frames(30);
        DanceKit.Click(Find<PartyItemButton>(b => b.m_index == index));
        Frames(5);
    }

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
            DanceKit.Buy(GameProductID.DanceTime);
        }
        DesignDance(0, 1, 3, 2, 1, 0);

        Assert.Equal(DanceStep.DesignDance, PartyData.Instance.curDanceStep);
        Assert.Equal(slots, PartyData.Instance.designDanceDataArray);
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
        DanceKit.Seconds(3);
        DanceKit.Click(m_Root.GetComponentInChildren<PartyEffectButton>());
        DanceKit.Seconds(24);

        Assert.Equal(DanceStep.Finished, PartyData.Instance.curDanceStep);
        RecordVideoData video = VideoData.Instance.AllVideosData.myDanceVideoData.Single();
        Assert.Equal(new[] { 0, 1, 2, 1 }, video.animOrderIndex);
        Assert.Contains(PartyCategory.Floor.GetItemScenePrefabsName(3), video.sceneModels);
        Assert.Equal(6, video.crewCharacterData.Count);
        Assert.Matches("^[1-9][0-9]*,6,1$", Assert.Single(video.danceEffectData));
        Assert.InRange(video.likesNum, 15, 40);
        Assert.InRange(video.timeBaseFactor, 60, 100);
        Assert.InRange((DateTime.Now - DateTime.Parse(video.saveTime)).TotalMinutes, 0, 1);
        Assert.Equal(1, video.showTimesIndex);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, video.preViewTexturePath)));
        Assert.Equal(video.saveTime, VideoData.Instance.AllVideosData.lastDanceVideoData.saveTime);
        Assert.Equal(1, PartyData.Instance.FinishedCount);
        Assert.False(Get<GameRecordStateModel>().GetGuideEnable("firstguide_map_party"));
    }

    [Theory]
    [InlineData(1, 80, 20, 75, 337, 2)]
    [InlineData(2, 90, 20, 90, 717, 3)]
    [InlineData(4, 55, 50, 40, 130, 1)]
    [InlineData(6, -1, -1, -1, -1, -1)]
    public void PartyScoresFansAndTrophiesFollowThePartyCount(int party, int girl, int boy, int dance, int fans, int trophies)
    {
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
            Assert.All(new[] { PartyScoreCategory.GirlStyle, PartyScoreCategory.BoyStyle, PartyScoreCategory.Dance }, c => Assert.InRange(Score(c), 40, 70));
            girl = Score(PartyScoreCategory.GirlStyle);
            boy = Score(PartyScoreCategory.BoyStyle);
            dance = Score(PartyScoreCategory.Dance);
            fans = 5 + total * 1000 / 400 + party * 10;
            trophies = total <= 150 ? 1 : 2;
        }
        Assert.Equal(new[] { girl, boy, dance, 20 }, new[] { PartyScoreCategory.GirlStyle, PartyScoreCategory.BoyStyle, PartyScoreCategory.Dance, PartyScoreCategory.Like }.Select(Score));
        Assert.Equal(fans, GameData.Instance.CharacterFans);
        Assert.Equal(fans - 5, PartyData.Instance.CurShowAddFunsNum);
        Assert.Equal(trophies, PartyData.Instance.TrophiesNum);
    }

    [Fact]
    public void ResultsLeadThroughTheVoteAndTheScoreToThePrize()
    {
        SaveVideoPopup saved = DanceKit.Prefab("ShowViewVideoUIPrefab").AddComponent<SaveVideoPopup>();
        DanceKit.Parts(saved, saved.gameObject, "mainTexture", "flyTexture", "flyTarget", "mainPanel");
        GameObject store = DanceKit.Prefab("store_fullversion");
        store.AddComponent<CCPopupView>().popupkey = "store_fullversion";
        DanceKit.Button<CCButton>(store, GameButtonID.Popup_Close);
        DanceKit.Mesh(DanceKit.Prefab("getpride/girl_crown"), "Crown");
        DanceKit.Mesh(DanceKit.Prefab("getpride/boy_crown"), "Crown");
        DanceKit.Prefab("getpride/bouquets").AddComponent<Animator>();
        DanceKit.Prefab("CongratulationParticleParent").AddComponent<ParticleSystem>();
        OpenParty();
        PartySceneManager party = m_Root.GetComponent<PartySceneManager>();
        PartyScoreControl score = DanceKit.Asleep<PartyScoreControl>(m_Root, "Score");
        DanceKit.Set(party, "scoreControl", score);
        DanceKit.Parts(score, score.gameObject, "addFunsNum", "closeButton");
        GameObject[] stars = { DanceKit.Child(score.gameObject, "1"), DanceKit.Child(score.gameObject, "2"), DanceKit.Child(score.gameObject, "3") };
        DanceKit.Set(score, "m_Stars", stars);
        DanceKit.Button<CCButton>(score.gameObject, GameButtonID.Popup_Close);
        PartyBouquesePanel prize = DanceKit.Asleep<PartyBouquesePanel>(m_Root, "Prize");
        DanceKit.Set(party, "bouquesePanel", prize);
        DanceKit.Parts(prize, prize.gameObject, "floorPanel", "guideHand", "guideTarge", "flowerButton");
        FlowerDragButton flower = prize.transform.Find("flowerButton").GetComponent<FlowerDragButton>();
        flower.gameObject.AddComponent<Image>();
        flower.transform.localPosition = new Vector3(300, -200, 0);
        DanceKit.Set(prize, "flower", flower.gameObject);
        DanceKit.Set(prize, "guideHandSprite", new Sprite[1]);
        DanceKit.Set(prize, "animSpeed", 10f);
        prize.gameObject.SetActive(true);

        DesignDance(0, 1, 2, 1);
        Click(GameButtonID.Party_PlayDance);
        DanceKit.Seconds(32);
        Assert.Equal(DanceStep.ViewVideo, PartyData.Instance.curDanceStep);
        Click(GameButtonID.Party_ShowVideo);
        DanceKit.Seconds(1);
        Assert.True(PartyData.Instance.isPlayingRecord);
        DanceKit.Click(GameObject.Find("VotingStar2").GetComponent<CCButton>());
        DanceKit.Seconds(30);

        Assert.Equal(DanceStep.ShowFinalScore, PartyData.Instance.curDanceStep);
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.transform.localScale == Vector3.one));
        Assert.Contains("332", score.GetComponentInChildren<Text>().text);
        DanceKit.Click(score.GetComponentInChildren<CCButton>());
        DanceKit.Seconds(1);
        DanceKit.Click(UnityEngine.Object.FindObjectOfType<CCPopupView>().GetComponentInChildren<CCButton>());
        DanceKit.Seconds(2);
        Assert.Equal(DanceStep.GetPride, PartyData.Instance.curDanceStep);
        PointerEventData drag = new PointerEventData(EventSystem.current) { position = GameMainController.UICamera.WorldToScreenPoint(prize.transform.position) };
        flower.OnPointerDown(drag);
        flower.OnBeginDrag(drag);
        flower.OnDrag(drag);
        DanceKit.Seconds(5);

        Assert.NotNull(Get<CCCharacterManager>().MainCharacter.Dress.GetDress("getpride/girl_crown"));
        Assert.True(m_Root.transform.Find("Canvas/m_BackButton").gameObject.activeSelf);
    }
}
