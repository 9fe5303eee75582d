using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recorded dance performance: the couple and the crew (character save data as JSON), the
/// stage prefabs, the order of the dance moves, the effects fired with their 0.1 s tick, and what
/// the video list and the ranking show (name, avatar, likes, fans, save time, preview image). Only
/// public fields with plain types, so VideoData can store it with LitJson.
/// </summary>
public class RecordVideoData
{
    private const int AvatarCount = 10;

    public string girlCharacterData;
    public string boyCharacterData;
    // Pairs per crew position: the boy at 2*i, the girl at 2*i+1.
    public List<string> crewCharacterData = new List<string>();
    public List<string> sceneModels = new List<string>();
    public List<int> animOrderIndex = new List<int>();
    // "tick,category,index", e.g. "25,6,1" fires SceneEffect item 1 at 2.5 s.
    public List<string> danceEffectData = new List<string>();

    public string showName;
    public string avatarImage;
    public int showTimesIndex;
    public int likesNum;
    public int timeBaseFactor;
    public int fansNum;
    public string saveTime;
    public string preViewTexturePath;
    public bool isMy;
    public bool isNew;

    public RecordVideoData()
    {
    }

    /// <summary>
    /// A full copy: the lists are copied too, so editing the clone never changes this one.
    /// </summary>
    public RecordVideoData Clone()
    {
        RecordVideoData data = (RecordVideoData)MemberwiseClone();
        data.crewCharacterData = new List<string>(crewCharacterData);
        data.sceneModels = new List<string>(sceneModels);
        data.animOrderIndex = new List<int>(animOrderIndex);
        data.danceEffectData = new List<string>(danceEffectData);
        return data;
    }

    /// <summary>
    /// Another player's performance made up at random, with what the ranking shows of the video.
    /// </summary>
    public static RecordVideoData CreateRandomVideoData()
    {
        RecordVideoData data = CreateRandomRankData();
        data.AddRandomPerformance();
        return data;
    }

    /// <summary>
    /// What the ranking shows of another player's video (name, avatar, likes and a save time as a
    /// saved video has them), without the performance: that is made up by AddRandomPerformance
    /// when the video is first played, so the ranking's entries stay small in the records.
    /// </summary>
    public static RecordVideoData CreateRandomRankData()
    {
        RecordVideoData data = new RecordVideoData();
        data.showName = PartyData.Instance.GetRandomPlayerName();
        data.avatarImage = string.Format("rank_avatar/avatar_{0:D3}", UnityEngine.Random.Range(1, AvatarCount + 1));
        data.showTimesIndex = UnityEngine.Random.Range(1, 30);
        data.likesNum = UnityEngine.Random.Range(15, 41);
        data.timeBaseFactor = UnityEngine.Random.Range(60, 101);
        data.fansNum = UnityEngine.Random.Range(10, 1000);
        data.saveTime = DateTime.Now.AddHours(-UnityEngine.Random.Range(1, 72)).ToString();
        data.preViewTexturePath = string.Empty;
        data.isMy = false;
        data.isNew = true;
        return data;
    }

    /// <summary>
    /// True once the couple is recorded; a made-up ranking entry has no performance until played.
    /// </summary>
    public bool HasPerformance()
    {
        return !string.IsNullOrEmpty(girlCharacterData);
    }

    /// <summary>
    /// A performance made up at random: random couple and crew, one random item for each stage
    /// category, 4 to 8 moves and a few effects inside the recording window.
    /// </summary>
    public void AddRandomPerformance()
    {
        CCCharacterSaveData girlData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Girl);
        girlCharacterData = girlData.GetJsonData().ToJson();
        boyCharacterData = CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Boy).GetJsonData().ToJson();
        // The crew girls never share the bride's hair, as in the party scene.
        int crewCount = PartyData.Instance.crewsPosData.Count;
        for (int i = 0; i < crewCount; i++)
        {
            crewCharacterData.Add(CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Boy).GetJsonData().ToJson());
            crewCharacterData.Add(CCCharacterSaveData.CreateRandomSaveData(GameCharacterID.Girl, girlData.GetHairFrontIndex(), girlData.GetHairBackIncex()).GetJsonData().ToJson());
        }

        // Same order as the stage dictionary of PartyLyoutControl.
        PartyCategory[] stageCategories = { PartyCategory.Floor, PartyCategory.Bg, PartyCategory.Audio, PartyCategory.Light, PartyCategory.Music };
        foreach (PartyCategory category in stageCategories)
        {
            sceneModels.Add(category.GetItemScenePrefabsName(UnityEngine.Random.Range(1, category.GetCount() + 1)));
        }

        // Blend indices 0 to 22, as the design step offers them.
        int moveCount = UnityEngine.Random.Range(4, PartyData.DanceListCount + 1);
        for (int i = 0; i < moveCount; i++)
        {
            animOrderIndex.Add(UnityEngine.Random.Range(0, 23));
        }

        // The recording window is 55 ticks per move minus 100, as in the party scene.
        int maxTick = 55 * moveCount - 100;
        PartyCategory[] effectCategories = { PartyCategory.BodyEffect, PartyCategory.SceneEffect, PartyCategory.SceneLight, PartyCategory.Interactive };
        int effectCount = UnityEngine.Random.Range(2, 6);
        for (int i = 0; i < effectCount; i++)
        {
            PartyCategory category = effectCategories[UnityEngine.Random.Range(0, effectCategories.Length)];
            int tick = UnityEngine.Random.Range(1, maxTick);
            int index = UnityEngine.Random.Range(1, category.GetCount() + 1);
            danceEffectData.Add(tick.ToString() + "," + ((int)category).ToString() + "," + index.ToString());
        }
    }

    public void DebugDatas()
    {
        Debug.Log(string.Format("RecordVideoData #{0} \"{1}\": {2} crew, models [{3}], moves [{4}], effects [{5}], likes {6}, fans {7}, saved {8}",
            showTimesIndex, showName, crewCharacterData.Count / 2,
            string.Join(" ", sceneModels.ToArray()),
            string.Join(" ", animOrderIndex.ConvertAll(i => i.ToString()).ToArray()),
            string.Join(" ", danceEffectData.ToArray()),
            likesNum, fansNum, saveTime));
    }
}
