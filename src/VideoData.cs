using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Lazy singleton holding every dance video: the ranking's videos of other players, the player's
/// own videos and the last one. They are kept as JSON in the game record, read once on first
/// access and written back by SaveNewVideosData. The first time, the ranking is filled with 99
/// made-up players, whose performances are made up only when their videos are played.
/// </summary>
public class VideoData
{
    private const string VideosKey = "all_videos_data";

    /// <summary>
    /// The ranking shows these plus the player: 100 rows.
    /// </summary>
    private const int RankVideoCount = 99;

    /// <summary>
    /// Fans of the top player. The others fall off with the cube of their place, so the first
    /// party (337 fans) lifts the player to about place 78 and the top 20 takes about 15000.
    /// </summary>
    private const int RankTopFans = 30000;
    private const int RankMinFans = 20;

    private static VideoData _this;

    private AllVideos m_AllVideos;

    private VideoData()
    {
        Load();
        PartyData.Instance.playRecordVideoByVideoDataSignal.AddListener(OnPlayVideo);
    }

    public static VideoData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new VideoData();
            }
            return _this;
        }
    }

    public AllVideos AllVideosData
    {
        get { return m_AllVideos; }
    }

    /// <summary>
    /// Writes all videos to the game record. The ranking is sorted by fans first, most fans first,
    /// since fan gains (such as the ranking story's) can change the order.
    /// </summary>
    public void SaveNewVideosData()
    {
        SortRankVideos();
        GameMainController.Record.SetData(VideosKey, JsonMapper.ToJson(m_AllVideos));
    }

    private void Load()
    {
        string json = GameMainController.Record.GetString(VideosKey);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                m_AllVideos = JsonMapper.ToObject<AllVideos>(json);
            }
            catch (JsonException e)
            {
                Debug.LogError("VideoData: stored videos unreadable, starting again: " + e.Message);
                m_AllVideos = null;
            }
        }
        if (m_AllVideos == null)
        {
            m_AllVideos = new AllVideos();
        }
        if (m_AllVideos.myDanceVideoData == null)
        {
            m_AllVideos.myDanceVideoData = new List<RecordVideoData>();
        }
        if (m_AllVideos.rankVideoData == null)
        {
            m_AllVideos.rankVideoData = new List<RecordVideoData>();
        }

        if (m_AllVideos.rankVideoData.Count < RankVideoCount)
        {
            CreateRankVideos();
            SaveNewVideosData();
        }
        else
        {
            SortRankVideos();
        }
    }

    private void CreateRankVideos()
    {
        List<RecordVideoData> rank = m_AllVideos.rankVideoData;
        rank.Clear();
        for (int i = 0; i < RankVideoCount; i++)
        {
            RecordVideoData data = RecordVideoData.CreateRandomRankData();
            float place = (float)(RankVideoCount - 1 - i) / (RankVideoCount - 1);
            data.fansNum = RankMinFans + (int)(RankTopFans * place * place * place * Random.Range(0.95f, 1.05f) + 0.5f);
            rank.Add(data);
        }
    }

    // A made-up player's video gets its performance when first played, before the replay (which
    // builds the stage a few frames later) reads it; it is kept and saved with the video from then.
    private void OnPlayVideo(RecordVideoData data)
    {
        if (!data.HasPerformance())
        {
            data.AddRandomPerformance();
        }
    }

    // Stable, so players with equal fans keep their order.
    private void SortRankVideos()
    {
        List<RecordVideoData> rank = m_AllVideos.rankVideoData;
        List<RecordVideoData> sorted = rank.OrderByDescending(data => data.fansNum).ToList();
        rank.Clear();
        rank.AddRange(sorted);
    }
}
