/*
 * Tests the map scene: its story guides, locked and open houses, the saved head snapshot and the
 * daily unlock countdown. DanceKit holds setup shared with the party tests: it resets the game's
 * singletons, registers dancing characters, builds the replay popup and runs time forward. xUnit
 * builds a new MapTests for each test, so its constructor clears that data first, and OpenMap then
 * builds and opens the map before frames run and asserts read it. DanceControllerStandIn keeps
 * each dancer's animator cycling between a move and Idle.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the map, the ranking, the videos and the party add to the scene kit: the game's process-wide
/// data started afresh for each test's fresh data folder, dancing characters, the replay and time.
/// </summary>
internal static class DanceKit
{
    public static void FreshData()
    {
        // Sets the private static _this of four singletons to null so none carries state from an
        // earlier test; GetField returning null for a type without that field would throw here.
        foreach (Type type in new[] { typeof(PartyData), typeof(VideoData), typeof(DailySceneLockData), typeof(StarData) })
        {
            type.GetField("_this", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        // Resets two more pieces of static state the ranking uses.
        RankTableData.UserLastIndex = -1;
        RankPopControl.ShowEnable = false;
    }

    public static void Seconds(float seconds)
    {
        // Runs the player loop in 0.1 s steps: 3 seconds is 30 steps, and fractions are cut off,
        // so 0.25 s gives 2.
        PlayerLoopDriver.Run((int)(seconds * 10), 0.1f);
    }

    /// <summary>The couple and the crew, dancing.</summary>
    public static void RegisterCharacters()
    {
        SceneKit.RegisterCharacters();
        foreach (string path in new[] { "girl_prefabs", "boy_prefabs" })
        {
            // Added to the girl and boy prefabs, so every dancer instantiated from them loops its
            // dance.
            Resources.Load<GameObject>(path).AddComponent<DanceControllerStandIn>();
        }
    }

    /// <summary>The replay popup, with what a replay loads: its camera, camera rig and stage lights.</summary>
    public static ShowRecordVideoManager VideoPlayer()
    {
        RegisterCharacters();
        SceneKit.Child<Camera>(SceneKit.Prefab("Show/ShowRecordCamera"), "Camera");
        GameObject rig = SceneKit.Child<Animator>(SceneKit.Prefab("Show/cameraAnim"), "Rig").gameObject;
        SceneKit.Child(rig, "Camera001");
        SceneKit.Child(rig, "Camera001.Target");
        // One prefab per light item, numbered from 1 up to and including the count.
        for (int i = 1; i <= PartyCategory.Light.GetCount(); i++)
        {
            SceneKit.Prefab(PartyCategory.Light.GetItemScenePrefabsName(i));
        }
        ShowRecordVideoManager video = SceneKit.Asleep<ShowRecordVideoManager>(null, "Video");
        GameObject root = video.gameObject;
        SceneKit.Parts(video, root, "hideTargetParent", "transitionParent", "showTargetParent", "grayBg", "startPlayButton", "replayButton", "grayBgImage", "topShieldBg",
            "votingTip", "bottomLeftAnchor", "videoUIParent", "VotePanel", "storeUIParent", "randomNameTxt", "timeText", "progressFillBar", "progressFillBarBg", "videoImage");
        SceneKit.Child(video.storeUIParent, "RightPoint");
        // The target the replay renders into.
        video.videoRenderTexture = new RenderTexture(512, 384, 24, RenderTextureFormat.ARGB32);
        CCButton[] stars = new CCButton[3];
        video.votingStars = new GameObject[3];
        // Three voting stars, each with a Lit child; the party test clicks VotingStar2 by name.
        for (int i = 0; i < 3; i++)
        {
            stars[i] = SceneKit.Button<CCButton>(root, GameButtonID.None, "VotingStar" + i);
            video.votingStars[i] = stars[i].gameObject;
            SceneKit.Child(stars[i].gameObject, "Lit");
        }
        SceneKit.Set(video, "StarButtons", stars);
        // Activated only after every field is wired.
        root.SetActive(true);
        return video;
    }

    /// <summary>The map scene opened, with its houses, stars and the my-videos button; returns its root.</summary>
    public static GameObject OpenMap()
    {
        RegisterCharacters();
        SceneKit.Prefab<Camera>("CharacterSnapshotPrefab");
        SceneKit.Transition();
        // The talk prefabs the map's guide dialogues use.
        SceneKit.TalkPrefabs("left_001", "left_002", "left_002_02", "left_003", "left_004", "right_001", "right_002", "right_002_02", "right_003");

        MapSceneManager map = SceneKit.Asleep<MapSceneManager>(null, "Map");
        GameObject root = map.gameObject;
        SceneKit.Parts(map, root, "m_MapParent", "m_MoreApp", "m_TopLeft", "m_TopRight", "m_BottomLeft", "m_GuideCircle", "m_FaceGuidePos", "m_FaceButton",
            "m_TopCanvas", "StoreButton", "forParentButton", "m_FaceMorphIcon", "m_RankText", "Fans");
        SceneKit.Set(map, "m_FirstProcessMask", SceneKit.Child<Image>(root, "Mask").gameObject);
        SceneKit.Child(root, "Canvas").tag = "Canvas_UI";
        // Created by the Parts call above, under the root.
        GameObject parent = root.transform.Find("m_MapParent").gameObject;
        MapMoveTool move = parent.AddComponent<MapMoveTool>();
        SceneKit.Parts(move, parent, "ViewTopleft", "ImageTopleft", "MaxTopleft", "m_NailGuidePos");
        move.ImageTopleft.localPosition = new Vector3(-200, 0, 0);
        move.MaxTopleft.localPosition = new Vector3(-300, 0, 0);
        // One house per scene, named after the scene so House() can find it at m_MapParent/<id>.
        foreach (GameSceneID id in new[] { GameSceneID.Dress_Girl, GameSceneID.Spa, GameSceneID.MakeUp, GameSceneID.NailSalon, GameSceneID.PartyEntrance })
        {
            SceneKit.Set(SceneKit.Button<MapHouseButton>(parent, GameButtonID.None, id.ToString()), "m_SceneID", id);
        }
        MapStarManager stars = SceneKit.Child<MapStarManager>(parent, "Stars");
        SceneKit.Set(stars, "m_Stars", new[] { SceneKit.Child(stars.gameObject, "1"), SceneKit.Child(stars.gameObject, "2"), SceneKit.Child(stars.gameObject, "3") });
        SceneKit.Button<CCButton>(root, GameButtonID.Map_Video);
        SceneKit.Open(GameSceneID.Map, root);
        return root;
    }
}

/// <summary>
/// Stands in for the dancers' animator controller, an asset that does not exist here: each move
/// ("Blend Tree") plays 5.5 s (the party records 55 ticks a move), then the dancer rests a frame
/// before the next one. The stand-in animator counts a state's time in seconds.
/// </summary>
public class DanceControllerStandIn : MonoBehaviour
{
    /// <summary>
    /// Any state other than Blend Tree, Idle included, is replaced on the next Update, which is why
    /// the rest lasts only one frame.
    /// </summary>
    void Update()
    {
        Animator animator = GetComponent<Animator>();
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        if (!state.IsName("Blend Tree"))
        {
            animator.Play("Blend Tree", 0, 0f);
        }
        else if (state.normalizedTime >= 5.5f)
        {
            animator.Play("Idle", 0, 0f);
        }
    }
}

public class MapTests : GameTest
{
    private GameObject m_Root;

    /// <summary>
    /// Runs before each test, since xUnit makes a new instance per test.
    /// </summary>
    public MapTests()
    {
        DanceKit.FreshData();
    }

    private void OpenMap()
    {
        m_Root = DanceKit.OpenMap();
    }

    private Image House(GameSceneID id)
    {
        // GetComponent on a missing path throws NullReferenceException, so only houses built by
        // OpenMap can be read.
        return m_Root.transform.Find("m_MapParent/" + id).GetComponent<Image>();
    }

    [Theory]
    [InlineData(0, 0, "intro")]
    [InlineData(0, 1, "guide_map_dressup")]
    [InlineData(0, 2, "guide_map_party")]
    [InlineData(1, 3, "guide_map_story_changename")]
    [InlineData(2, 4, "guide_map_story_002")]
    [InlineData(3, 5, "guide_map_story_003")]
    public void MapGuidesFollowTheirOrder(int parties, int guidesDone, string story)
    {
        // Guides in the order they finish; the test marks the first guidesDone as finished and
        // counts parties, so the row (1, 3, ...) finishes intro, dressup and party guides with one
        // party done.
        string[] guides = { "firstguide_map_intro", "firstguide_map_dressup", "firstguide_map_party", "firstguide_map_face", "guide_map_story_002" };
        foreach (string guide in guides.Take(guidesDone))
        {
            Get<GameRecordStateModel>().SetGuideFinished(guide);
        }
        for (int i = 0; i < parties; i++)
        {
            PartyData.Instance.AddFinishedCount();
        }
        OpenMap();
        Frames(40);

        // Checks the open talk item shows the first entry of the expected story, as the same
        // object.
        Assert.Same(StoryData.Instance.GetStory(story)[0], UnityEngine.Object.FindObjectOfType<TalkGuideItem>().ItemData);
    }

    [Fact]
    public void HouseOpensItsSceneAndLockedHousesAreGrey()
    {
        OpenMap();
        Frames(40);

        // Locked houses are tinted 128 grey; the makeup house is open and white.
        Assert.Equal((Color)new Color32(128, 128, 128, 255), House(GameSceneID.Spa).color);
        Assert.Equal((Color)new Color32(128, 128, 128, 255), House(GameSceneID.PartyEntrance).color);
        Assert.Equal(Color.white, House(GameSceneID.MakeUp).color);
        SceneKit.Click(House(GameSceneID.MakeUp).GetComponent<MapHouseButton>());
        Frames(60);
        // After the click and 60 frames the makeup scene is current and the map is recorded as the
        // scene left.
        Assert.Equal(GameSceneID.MakeUp, GameData.Instance.CurSceneID);
        Assert.Equal(GameSceneID.Map, GameData.Instance.lastSceneId);
    }

    [Fact]
    public void BrideHeadSnapshotIsSavedRoundAndShownOnTheFaceButton()
    {
        OpenMap();
        Frames(3);

        Texture2D head = new Texture2D(2, 2);
        // Reads the snapshot back from disk: 300 pixels wide with a transparent corner, the round
        // cut.
        head.LoadImage(File.ReadAllBytes(CharacterSnapshotControl.SnapShotPath(SnapshotPath.Character)));
        Assert.Equal(300, head.width);
        Assert.Equal(0f, head.GetPixel(0, 0).a);
        Image icon = m_Root.transform.Find("m_FaceMorphIcon").GetComponent<Image>();
        Assert.True(icon.gameObject.activeSelf);
        Assert.NotNull(icon.sprite);
    }

    [Theory]
    [InlineData(GameSceneID.PartyEntrance, true, "00:59:59")]
    [InlineData(GameSceneID.PartyEntrance, false, "ended")]
    [InlineData(GameSceneID.MakeUp, true, "gone")]
    public void UnlockCountdownShowsTheTimeLeftOverALockedScene(GameSceneID scene, bool counting, string shown)
    {
        if (counting)
        {
            // Only the counting rows start the countdown.
            DailySceneLockData.Instance.SaveTime();
        }
        MapGiftCountTimeView view = SceneKit.Asleep<MapGiftCountTimeView>(null, "Countdown");
        SceneKit.Parts(view, view.gameObject, "m_CountTimeText");
        SceneKit.Set(view, "m_LockedSceneID", scene);
        Text text = view.transform.Find("m_CountTimeText").GetComponent<Text>();
        // Replaces the finish callback so a finished countdown shows "ended".
        view.OnFinishTimeCountDown = () => text.text = "ended";
        view.gameObject.SetActive(true);
        Frames(2);

        // A destroyed view compares equal to null in Unity, which the makeup row reports as
        // "gone".
        Assert.Equal(shown, view == null ? "gone" : text.text);
    }
}
