/*
 * Builds the 100-entry ranking by inserting the player's fan count into the first 99 stored
 * entries. The player's previous rank is kept in static fields shared by all instances.
 */
using System;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class RankTableData
{
    // key 界面排名，value表格数据
    public Dictionary<int, List<RecordVideoData>> m_RankData = new Dictionary<int, List<RecordVideoData>>();

    //界面上100条排行数据
    public List<RecordVideoData> m_AllData;

    public static int UserLastTable = -1;

    public static int UserLastIndex = -1;

    public int character_Index = -1;

    public int character_TableIndex = -1;

    public List<RecordVideoData> GetTableList(int index)
    {
        if (m_RankData.ContainsKey(index))
        {
            return m_RankData[index];
        }
        return new List<RecordVideoData>();
    }

    public RankTableData()
    {
        Init();

        UserLastTable = character_TableIndex;
        // UserLastIndex is loaded from the record once per run. A stored 0 is treated as no
        // record, so the current index is taken and saved instead.
        if (UserLastIndex == -1)
        {
            // 记录上次排名
            int record_rank = GameMainController.Record.GetInt("rank_last_index");
            if (record_rank == 0)
            {
                UserLastIndex = character_Index;
                GameMainController.Record.SetData("rank_last_index", character_Index);
            }
            else
            {
                UserLastIndex = record_rank;
            }
        }
    }

    private void Init()
    {
        AllVideos videoData = VideoData.Instance.AllVideosData;
        int characterFunNum = TabTale.Zenmenia.GameData.Instance.CharacterFans;
        int character_rank = -1;
        RecordVideoData youData = new RecordVideoData();
        youData.fansNum = characterFunNum;
        youData.isMy = true;
        // GetRange throws if rankVideoData has fewer than 99 entries; with the player added, the
        // list has 100.
        List<RecordVideoData> characterList = new List<RecordVideoData>(videoData.rankVideoData.GetRange(0, 99));
        int count = characterList.Count;
		// The player goes before the first entry with fewer fans, so ties rank the player lower.
		// For example, fans 500, 300, 200 and a player with 300 give index 2; with no smaller
		// entry, the player is appended at 99.
		for (int i = 0; i < count; i++) 
		{
			RecordVideoData data = characterList [i];
			if (data.fansNum < characterFunNum)
			{
                character_rank = i;
				break;
			}
        }

        if (character_rank >= 0)
        {
            characterList.Insert(character_rank, youData);
        }
        else
        {
            character_rank = count;
            characterList.Insert(character_rank, youData);
        }
        

        m_AllData = characterList;

        character_Index = character_rank;
    }

	public static void AddOtherFuns(int otherIndex, int funsNum)
	{
		List<RecordVideoData> datas = VideoData.Instance.AllVideosData.rankVideoData;
		// Out-of-range indexes are ignored.
		if (otherIndex < 0 || datas.Count <= otherIndex)
		{
			return;
		}

		RecordVideoData data = datas [otherIndex];
		data.fansNum += funsNum;
	}
}
