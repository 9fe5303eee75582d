/*
 * Holds the dialogue scripts for the guides. A lazily created shared instance builds, once, a
 * dictionary from guide key to an ordered list of TalkItemData lines, and GetStory hands
 * TalkGuideControl the list for a key. Each line names a character, the side it appears on and two
 * string fields. TalkGuideControl keeps one bubble per side and continues it when consecutive
 * lines share character and side.
 */
using UnityEngine;
using TabTale;
using System.Collections.Generic;

public class StoryData
{

    /// <summary>
    /// The value differs from the constant's name; GetStory matches on the value, so callers pass
    /// the constant.
    /// </summary>
    public const string guide_map_story_001 = "intro";

    public const string guide_map_dressup = "guide_map_dressup";

    public const string guide_map_party = "guide_map_party";

    public const string guide_party_entrance_01 = "guide_party_entrance_01";

    public const string guide_party_entrance_02 = "guide_party_entrance_02";

    public const string guide_party_entrance_03 = "guide_party_entrance_03";

    public const string guide_map_story_001_rank = "guide_map_story_001_rank";

    public const string guide_map_story_nail_01 = "guide_map_story_nail_01";

    public const string guide_map_story_nail_02 = "guide_map_story_nail_02";

    public const string guide_map_story_changename = "guide_map_story_changename";

    public const string guide_map_story_002 = "guide_map_story_002";

    public const string guide_map_story_003 = "guide_map_story_003";

    /// <summary>
    /// RankPopControl plays story 004 and story 005 from the ranking popup and marks each finished
    /// when it ends.
    /// </summary>
    public const string guide_map_story_004 = "guide_map_story_004";

    public const string guide_map_story_005 = "guide_map_story_005";

    public const string guide_map_story_006 = "guide_map_story_006";

    /// <summary>
    /// Backing instance for Instance, created on first access.
    /// </summary>
    static StoryData _this;

	private Dictionary<string, List<TalkItemData>> m_TalkData;

    /// <summary>
    /// The constructor is public, so a separately created instance builds its own dictionary;
    /// shared callers go through Instance.
    /// </summary>
    public StoryData()
	{
        InitData();
	}

	public static StoryData Instance 
	{
		get 
        {
            if (_this == null)
            {
                _this = new StoryData();
            }
		    return _this;
		}
	}

	private void InitData()
    {
        // Dictionary.Add throws on a duplicate key, so each guide key can be registered only once.
        m_TalkData = new Dictionary<string, List<TalkItemData>>();

        // story01-kate的开始对话
        List<TalkItemData> datas01 = new List<TalkItemData>();
        datas01.Add(new TalkItemData(TalkCharacterID.Character_002,
            TalkDirection.Left,
            string.Empty,
            string.Empty));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_001,
            TalkDirection.Right,
            "story_key_01",
            string.Empty));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_002,
            TalkDirection.Left,
            "story_key_02",
            "talk_sad"));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_001,
            TalkDirection.Right,
            "story_key_03",
            string.Empty));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_002,
            TalkDirection.Left,
            "story_key_04",
            string.Empty));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_002,
            TalkDirection.Left,
            "story_key_05",
            "talk_happy"));

        datas01.Add(new TalkItemData(TalkCharacterID.Character_001,
            TalkDirection.Right,
            string.Empty,
            "talk_heart"));

        // Registered under the value of guide_map_story_001.
        m_TalkData.Add(guide_map_story_001, datas01);

        // dressuo
        List<TalkItemData> datas02 = new List<TalkItemData>();

        // A one-line script, registered directly rather than through AddStory.
        datas02.Add(new TalkItemData(TalkCharacterID.Character_002_02,
            TalkDirection.Left,
            "story_key_06",
            string.Empty));

        m_TalkData.Add(guide_map_dressup, datas02);

        // party
        List<TalkItemData> datas03 = new List<TalkItemData>();

        datas03.Add(new TalkItemData(TalkCharacterID.Character_001,
            TalkDirection.Right,
            "story_key_07",
            string.Empty));

        datas03.Add(new TalkItemData(TalkCharacterID.Character_002,
            TalkDirection.Left,
            "story_key_08",
            string.Empty));

        m_TalkData.Add(guide_map_party, datas03);

        // party入口引导
        AddStory(guide_party_entrance_01, new TalkItemData(TalkCharacterID.Character_003,
                                                          TalkDirection.Right,
                                                          "story_key_09",
                                                          string.Empty));

        // Each of the three party-entrance scripts is one Character_003 line on the right; they
        // differ only in the third argument.
        AddStory(guide_party_entrance_02, new TalkItemData(TalkCharacterID.Character_003,
                                                          TalkDirection.Right,
                                                          "story_key_10",
                                                          string.Empty));

        AddStory(guide_party_entrance_03, new TalkItemData(TalkCharacterID.Character_003,
                                                          TalkDirection.Right,
                                                          "story_key_11",
                                                          string.Empty));

        // RankPopControl plays this one after the first ranking visit, then shows a hand prompt at
        // its close button.
        AddStory(guide_map_story_001_rank, new TalkItemData(TalkCharacterID.Character_002_02,
                                                                   TalkDirection.Right,
                                                                   "story_key_14",
                                                                   string.Empty));

        AddStory(guide_map_story_nail_01, new TalkItemData(TalkCharacterID.Character_004,
                                                                   TalkDirection.Left,
                                                                   "story_key_15",
                                                                   "talk_heart_two"));

        // Built with CreateGoData instead of the constructor. For lines with addGoButton set,
        // TalkGuideControl moves the speaking root to sibling index 100, and every bubble it
        // creates gets its onGoClick.
        AddStory(guide_map_story_nail_02, TalkItemData.CreateGoData(TalkCharacterID.Character_002_02,
                                                          TalkDirection.Left,
                                                          "story_key_16",
                                                          string.Empty));

        AddStory(guide_map_story_changename, TalkItemData.CreateGoData(TalkCharacterID.Character_002_02,
                                                                       TalkDirection.Left,
			"story_key_26",
                                                                       string.Empty));

        // Two-line scripts pass both lines to AddStory's params array: the right-side speaker
        // first, then the left.
        AddStory(guide_map_story_002, new TalkItemData(TalkCharacterID.Character_003,
                                                                   TalkDirection.Right,
                                                                   "story_key_17",
                                                                   string.Empty), new TalkItemData(TalkCharacterID.Character_002_02,
                                                                         TalkDirection.Left,
                                                                                                   "story_key_18",
                                                                                                   string.Empty));

        AddStory(guide_map_story_003, new TalkItemData(TalkCharacterID.Character_001,
                                                       TalkDirection.Right,
                                                       "story_key_19",
                                                       string.Empty), new TalkItemData(TalkCharacterID.Character_002,
                                                                         TalkDirection.Left,
                                                                                       "story_key_20",
                                                                                       string.Empty));

		// autoHide is set after construction because the constructor takes no such argument.
		TalkItemData story04_03 = new TalkItemData (TalkCharacterID.Character_003, TalkDirection.Right, "story_key_21", string.Empty);
		story04_03.autoHide = true;
		// Story 004 has three lines, the last made with CreateGoData. RankPopControl's onGoClick
		// for this story marks it finished and enters the MakeUp scene.
		AddStory(guide_map_story_004, story04_03,
            new TalkItemData(TalkCharacterID.Character_002_02,
                TalkDirection.Left,
                "story_key_22",
                string.Empty),
			TalkItemData.CreateGoData(TalkCharacterID.Character_002_02, TalkDirection.Left, "story_key_23", string.Empty));

        AddStory(guide_map_story_005, new TalkItemData(TalkCharacterID.Character_001,
                                                                   TalkDirection.Right,
                                                                   "story_key_24",
			"talk_like"));

        AddStory(guide_map_story_006, new TalkItemData(TalkCharacterID.Character_002_02,
                                                       TalkDirection.Left,
                                                       "story_key_25",
			string.Empty));
    }

    /// <summary>
    /// The params lines are copied into a new list in argument order, which is the order PlayNext
    /// shows them.
    /// </summary>
    private void AddStory(string key, params TalkItemData[] story)
    {
        var dataList = new List<TalkItemData>(story);
        m_TalkData.Add(key, dataList);
    }

	/// <summary>
	/// Returns the stored list itself, or null for an unknown key.
	/// </summary>
	public List<TalkItemData> GetStory(string key)
	{
		if (m_TalkData.ContainsKey(key))
		{
			return m_TalkData[key];
        }
        return null;
    }
}
