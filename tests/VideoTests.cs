/*
 * Tests the ranking popup and the saved dance videos. ShowRanking builds a rank popup with a grid
 * of 100 copied rows and shows it; the tests pick rows by index or shown name, click their
 * buttons, and check names, scores, fan counts and saved video data. The constructor calls
 * DanceKit.FreshData so each test starts from newly loaded video data, and some tests call it
 * again to read back what was saved. Row, Shown and Part find rows, labels and buttons by child
 * name, and Part uses the button id's name.
 */
using System;
using System.Linq;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VideoTests : GameTest
{
    private RankPopControl m_Rank;

    public VideoTests()
    {
        DanceKit.FreshData();
    }

    private void ShowRanking()
    {
        // The popup is created inactive so every part, the grid and the rows are in place before
        // it activates.
        m_Rank = SceneKit.Asleep<RankPopControl>(null, "Rank");
        GameObject root = m_Rank.gameObject;
        SceneKit.Parts(m_Rank, root, "m_ScrollRect", "m_Particle", "m_StartPosTrans", "m_ScaleRoot", "m_ScaleMask", "m_Mask");
        SceneKit.Set(m_Rank, "m_CloseButton", SceneKit.Button<CCButton>(root, GameButtonID.Popup_Close));
        GameObject scroll = root.transform.Find("m_ScrollRect").gameObject;
        scroll.AddComponent<ScrollRect>();
        GridLayoutGroup grid = SceneKit.Child<GridLayoutGroup>(scroll, "Grid");
        grid.cellSize = new Vector2(600, 80);
        SceneKit.Set(m_Rank, "m_ItemGrid", grid);
        // The template row sits under an inactive holder outside the popup, so Row only searches
        // the copies placed in the grid.
        GameObject holder = SceneKit.Child(null, "Rows");
        holder.SetActive(false);
        RankItemButton row = SceneKit.Button<RankItemButton>(holder, GameButtonID.None);
        SceneKit.Parts(row, row.gameObject, "m_HeadIcon", "m_NameText", "m_Score", "m_NewIcon");
        foreach (GameButtonID id in new[] { GameButtonID.Rank_Morph_Enter, GameButtonID.Morph_Name, GameButtonID.Rank_Video })
        {
            SceneKit.Button<CCButton>(row.gameObject, id);
        }
        RankNumber number = SceneKit.Child<RankNumber>(row.gameObject, "Number");
        SceneKit.Parts(number, number.gameObject, "m_Number_01", "m_Number_02", "m_Number_03");
        // Copies get indexes 1 to 100 and are parented to the grid in that order.
        for (int i = 1; i <= 100; i++)
        {
            RankItemButton copy = UnityEngine.Object.Instantiate(row);
            copy.Index = i;
            copy.transform.SetParent(grid.transform);
        }
        root.SetActive(true);
        Frames(1);
        // Show is called one frame after activation, and 60 frames let the popup settle before the
        // tests read it.
        m_Rank.Show();
        Frames(60);
    }

    private RankItemButton Row(Func<RankItemButton, bool> which)
    {
        // Single throws unless exactly one active row matches, so each predicate must pick out a
        // single row.
        return m_Rank.GetComponentsInChildren<RankItemButton>().Single(which);
    }

    private static string Shown(Component row, string part)
    {
        return row.transform.Find(part).GetComponent<Text>().text;
    }

    private static CCButton Part(Component row, GameButtonID id)
    {
        return row.transform.Find(id.ToString()).GetComponent<CCButton>();
    }

    [Theory]
    [InlineData(100, 0)]
    [InlineData(5000, 105)]
    [InlineData(25000, 1105)]
    public void RankingPlacesThePlayerAmongTheVideosByFansKeepsTheChangeAndGivesLeagueFans(int fans, int leagueFans)
    {
        new RankTableData();
        Assert.Equal(99, Get<GameRecordStateModel>().GetInt("rank_last_index"));
        GameData.Instance.CharacterFans = fans;
        ShowRanking();

        // Worked case: 5000 fans plus 105 league fans give 5105. Every ranked video with at least
        // 5105 fans places ahead, ties included, so the player's row index is that count plus one
        // and the stored last index is the count.
        int total = fans + leagueFans;
        int place = VideoData.Instance.AllVideosData.rankVideoData.Count(v => v.fansNum >= total);
        RankItemButton player = Row(r => Shown(r, "m_NameText") == GameData.DefaultCharacterName);
        Assert.Equal(total, GameData.Instance.CharacterFans);
        Assert.Equal(place + 1, player.Index);
        Assert.Equal(total.ToString(), Shown(player, "m_Score"));
        Assert.Equal(place, Get<GameRecordStateModel>().GetInt("rank_last_index"));
    }

    [Fact]
    public void BrideIsRenamedFromHerRankingRow()
    {
        FacemorphNameControl popup = SceneKit.Prefab<FacemorphNameControl>("FaceMorphNamePop");
        SceneKit.Parts(popup, popup.gameObject, "m_TextName");
        SceneKit.Button<CCButton>(popup.gameObject, GameButtonID.Popup_Sure);
        ShowRanking();

        RankItemButton player = Row(r => Shown(r, "m_NameText") == GameData.DefaultCharacterName);
        // Opens the rename popup from the player's row, types the new name and confirms it.
        SceneKit.Click(Part(player, GameButtonID.Morph_Name));
        Frames(30);
        popup = UnityEngine.Object.FindObjectOfType<FacemorphNameControl>();
        popup.GetComponentInChildren<InputField>().text = "Lily Rose";
        SceneKit.Click(Part(popup, GameButtonID.Popup_Sure));
        Frames(30);

        Assert.Equal("Lily Rose", Get<GameRecordStateModel>().GetString(PlayerKey.CharacterName));
        // The new name is saved to the record and shown in the same row.
        Assert.Equal("Lily Rose", Shown(player, "m_NameText"));
    }

    [Fact]
    public void DanceFromTheRankingIsWatchedAndVotedOn()
    {
        // The video player is built before the ranking so the row's video button has a player to
        // start.
        ShowRecordVideoManager video = DanceKit.VideoPlayer();
        ShowRanking();
        RecordVideoData top = VideoData.Instance.AllVideosData.rankVideoData[0];

        // The row with index 1 plays the top-ranked video.
        SceneKit.Click(Part(Row(r => r.Index == 1), GameButtonID.Rank_Video));
        Frames(10);
        Assert.True(PartyData.Instance.isPlayingRecord);
        Assert.Equal(8, GameObject.Find("environmentParent_New").GetComponentsInChildren<CCCharacterControl>().Length);
        Assert.EndsWith(top.showName, video.randomNameTxt.text);
        // Clicks the second voting star; afterwards the first two stars show at full scale and the
        // third does not.
        SceneKit.Click(video.votingStars[1].GetComponent<CCButton>());
        // Twenty seconds let playback finish, so the record flag clears and the dance environment
        // is gone.
        DanceKit.Seconds(20);

        Assert.Equal(new[] { true, true, false }, video.votingStars.Select(s => s.transform.GetChild(0).localScale == Vector3.one));
        Assert.False(PartyData.Instance.isPlayingRecord);
        Assert.Null(GameObject.Find("environmentParent_New"));
        Assert.True(Get<GameRecordStateModel>().GetBool("GUIDE_KEY"));
        // Reloading shows what was saved: the watched video is no longer new, has a performance
        // and keeps its animation order.
        DanceKit.FreshData();
        RecordVideoData kept = VideoData.Instance.AllVideosData.rankVideoData[0];
        Assert.False(kept.isNew);
        Assert.True(kept.HasPerformance());
        Assert.Equal(top.animOrderIndex, kept.animOrderIndex);
    }

    /// <summary>
    /// Creates a random video marked as the player's, dated the given minutes before now and saved
    /// with a 64 by 48 preview under the given name. It is then appended to the player's list and
    /// saved.
    /// </summary>
    private static RecordVideoData SaveMyVideo(int minutesAgo, string preview)
    {
        RecordVideoData mine = RecordVideoData.CreateRandomVideoData();
        mine.isMy = true;
        mine.timeBaseFactor = 60;
        mine.saveTime = DateTime.Now.AddMinutes(-minutesAgo).ToString();
        mine.preViewTexturePath = preview;
        CCLoad.SaveTextureToPersistentDataPath(new Texture2D(64, 48), preview);
        VideoData.Instance.AllVideosData.myDanceVideoData.Add(mine);
        VideoData.Instance.SaveNewVideosData();
        return mine;
    }

    [Fact]
    public void MyVideosAreListedFromTheMapPlayedAndDeletedFromTheirItems()
    {
        RecordVideoData first = SaveMyVideo(961, "videoImage_1");
        RecordVideoData second = SaveMyVideo(4861, "videoImage_2");
        DanceKit.VideoPlayer();
        ShowMyRecordVideoManager player = SceneKit.Prefab<ShowMyRecordVideoManager>("Map_Video");
        SceneKit.Parts(player, player.gameObject, "hideTargetParent", "transitionParent", "videoUIPanel");
        SceneKit.Set(player, "backButton", SceneKit.Button<CCButton>(player.gameObject, GameButtonID.Popup_Close));
        SceneKit.Set(player, "pauseButton", SceneKit.Button<CCButton>(player.gameObject, GameButtonID.None));
        SceneKit.Set(player, "pauseButtonSprite", new Sprite[2]);
        SceneKit.Child<ShowRecordVideoListView>(player.hideTargetParent, "List");
        ShowRecordVideoItemView prefab = SceneKit.Prefab<ShowRecordVideoItemView>("Show/ShowRecordVideoItem");
        SceneKit.Parts(prefab, prefab.gameObject, "targetPreviwImage", "titleContentText", "fansNumText", "newTagObj");
        GameObject map = DanceKit.OpenMap();
        Frames(40);

        SceneKit.Click(map.GetComponent<MapSceneManager>(), GameButtonID.Map_Video);
        Frames(2);
        player = UnityEngine.Object.FindObjectOfType<ShowMyRecordVideoManager>();
        ShowRecordVideoItemView[] items = player.GetComponentsInChildren<ShowRecordVideoItemView>();
        // Items are listed in the order the videos were saved.
        Assert.Equal(new[] { first, second }, items.Select(i => i.targetVideoData));
        Assert.Equal(64, items[0].targetPreviwImage.texture.width);
        Assert.Equal((first.likesNum + 121).ToString(), items[0].fansNumText.text);
        Assert.Equal((second.likesNum + 181).ToString(), items[1].fansNumText.text);
        // The first item is played, then deleted after playback ends.
        ShowRecordVideoItemView item = items[0];
        item.PlayTargetVideo();
        Frames(80);
        Assert.True(PartyData.Instance.isPlayingRecord);
        Assert.False(player.hideTargetParent.activeSelf);
        Assert.Equal(8, GameObject.Find("environmentParent_New").GetComponentsInChildren<CCCharacterControl>().Length);
        DanceKit.Seconds(60);
        Assert.False(PartyData.Instance.isPlayingRecord);
        Assert.True(player.hideTargetParent.activeSelf);

        item.DeleteTargetVideo();
        Frames(1);
        // Unity's overloaded equality makes a destroyed component compare equal to null, which
        // shows the item was removed.
        Assert.True(item == null);
        DanceKit.FreshData();
        // After reloading, only the second video is left in the saved list.
        Assert.Equal(new[] { second.saveTime }, VideoData.Instance.AllVideosData.myDanceVideoData.Select(v => v.saveTime));
    }
}
