/*
 * Lazily created singleton that maps each GameAudioType to a sound name and each scene to a
 * background music path. The whole table is built once in the constructor. CCSound looks names up
 * here and passes them to the SoundManager, or to Resources with a Sounds/ prefix for GameObject
 * playback.
 */
using UnityEngine;

using System.Collections.Generic;
public class GameAudioData{
	/// <summary>
	/// Filled only by InitAudioData. Lookups go through GetAudioName, which never throws for an
	/// unmapped type.
	/// </summary>
	private Dictionary<GameAudioType,string> mGameAudioData = null;
	
	private static GameAudioData _this = null;
	/// <summary>
	/// First access also builds the whole table through the constructor.
	/// </summary>
	public static GameAudioData Instance
	{
		get
		{
			if(_this == null)
			{
				_this = new GameAudioData();
			}
			return _this;

		}
	}

	public GameAudioData()
	{
        InitAudioData();
	}

	private void InitAudioData()
	{
		// Dictionary.Add throws on a repeated key, so each GameAudioType may appear only once
		// here. Several types do share a name: Gift_Star_Drop and Button_Store both map to 1.06,
		// and Contest_GoldDown and Spa_Cleanser both map to 7.01.
		mGameAudioData = new Dictionary<GameAudioType, string>();
        ///UI
		mGameAudioData.Add(GameAudioType.Button_Normal,"1.01" );
        mGameAudioData.Add(GameAudioType.Button_Category, "1.02");
        mGameAudioData.Add(GameAudioType.Button_Item, "1.03");
        mGameAudioData.Add(GameAudioType.Button_Photo, "1.04");
        mGameAudioData.Add(GameAudioType.Gift_Open, "1.05"); //礼物
        mGameAudioData.Add(GameAudioType.Gift_Star_Drop, "1.06"); //金币落下
        mGameAudioData.Add(GameAudioType.Button_Store, "1.06"); //金币落下
        mGameAudioData.Add(GameAudioType.Button_StarTouch, "1.07");
        mGameAudioData.Add(GameAudioType.Button_Complete, "1.08");
		mGameAudioData.Add(GameAudioType.Gift_Fireworks, "1.09");
        mGameAudioData.Add(GameAudioType.Button_Open, "1.10");
		mGameAudioData.Add(GameAudioType.Character_Change_Dress, "1.10");
		mGameAudioData.Add(GameAudioType.Home_Model_Click, "1.01");
		mGameAudioData.Add(GameAudioType.Home_Model_Putdown, "1.11");
        mGameAudioData.Add(GameAudioType.Home_Gift_Falldown, "1.13");  //礼物落下
        mGameAudioData.Add(GameAudioType.Home_Gift_Click_1, "1.14");    //点击礼物
        mGameAudioData.Add(GameAudioType.Home_Gift_Click_2, "1.15");    //点击礼物
        // Some entries use plain names instead of the numbered pattern. These are still looked up
        // and loaded exactly like the others.
        mGameAudioData.Add(GameAudioType.Party_Vote_Add, "right");
        mGameAudioData.Add(GameAudioType.Party_Vote_Reduce, "wrong");

		//Hair Salon
		mGameAudioData.Add(GameAudioType.HairSalon_pao, "3.01");
		mGameAudioData.Add(GameAudioType.HairSalon_water, "3.02");
		mGameAudioData.Add(GameAudioType.HairSalon_wind, "3.03");
		mGameAudioData.Add(GameAudioType.HairSalon_hair, "3.04");
		mGameAudioData.Add(GameAudioType.HairSalon_findBug1, "3.05");
		mGameAudioData.Add(GameAudioType.HairSalon_findBug2, "3.06");
		mGameAudioData.Add(GameAudioType.HairSalon_findBug3, "3.07");
		mGameAudioData.Add(GameAudioType.HairSalon_findBug4, "3.08");
		mGameAudioData.Add(GameAudioType.hairSalon_changeType, "3.10");
		mGameAudioData.Add(GameAudioType.HairSalon_scissors, "3.11");
		mGameAudioData.Add(GameAudioType.HairSalon_Curler, "3.12");
		mGameAudioData.Add(GameAudioType.HairSalon_Oil, "3.13");

		//投票
		mGameAudioData.Add(GameAudioType.Contest_GoldDown, "7.01");
		mGameAudioData.Add(GameAudioType.Contest_GoldFlyToTarget, "7.02");

		//Gown Design
		mGameAudioData.Add(GameAudioType.Gowndesign_Ruler, "5.01");
		mGameAudioData.Add(GameAudioType.Gowndesign_MeasureFinish, "5.02");
		mGameAudioData.Add(GameAudioType.Gowndesign_Seal, "5.03");

		//SPA Time
        mGameAudioData.Add(GameAudioType.Spa_Cleanser, "7.01");
        mGameAudioData.Add(GameAudioType.Spa_PimpleSwab, "7.04");
        mGameAudioData.Add(GameAudioType.Spa_Pimple, "7.05");
        mGameAudioData.Add(GameAudioType.Spa_NosestripUp, "7.06");
        mGameAudioData.Add(GameAudioType.Spa_NosestripDown, "7.07");
        mGameAudioData.Add(GameAudioType.Spa_Steam, "7.08");
        mGameAudioData.Add(GameAudioType.Spa_Pouch, "7.09");
        mGameAudioData.Add(GameAudioType.Spa_Concealer, "7.10");
        mGameAudioData.Add(GameAudioType.Spa_Perfume, "7.11");

		//Cake Design
		mGameAudioData.Add(GameAudioType.Cakedesign_Frosting, "6.02");
		mGameAudioData.Add(GameAudioType.Cakedesign_2D, "6.03");
		mGameAudioData.Add(GameAudioType.Cakedesign_Top, "6.04");
		mGameAudioData.Add(GameAudioType.Cakedesign_Ribbon, "6.05");

        mGameAudioData.Add(GameAudioType.Wedding_Cheer, "4.11");
        mGameAudioData.Add(GameAudioType.Wedding_Pony, "4.14");
        mGameAudioData.Add(GameAudioType.Wedding_CountDown, "3.69");

        // The two star entries carry a suffix on the name, so they resolve to different assets
        // than the numbered entries above.
        mGameAudioData.Add(GameAudioType.Progress_Star_Down, "1.05_star");
        mGameAudioData.Add(GameAudioType.Progress_Star_End, "1.07_star");

        mGameAudioData.Add(GameAudioType.Score_FireWork, "firework2");
        mGameAudioData.Add(GameAudioType.Score_Score, "7.15");

		mGameAudioData.Add(GameAudioType.Story_Move,"1.21");
		mGameAudioData.Add(GameAudioType.Story_Scale,"1.16");

		mGameAudioData.Add (GameAudioType.Nail_Remove, "4.01");
		mGameAudioData.Add (GameAudioType.Nail_Replace, "4.02");
    }
    
	/// <summary>
	/// An unmapped type returns string.Empty. CCSound's GameObject Play returns early on that,
	/// while its SoundManager paths pass the empty name on.
	/// </summary>
	public string GetAudioName(GameAudioType pType)
	{
		if(mGameAudioData.ContainsKey(pType))
		{
			return mGameAudioData[pType];
		}
		return string.Empty;
	}
    /// <summary>
    /// Only Map has its own track. Every other scene ID falls back to the activities music, so a
    /// new scene needs a case here to get different music.
    /// </summary>
    public string GetBgName(GameSceneID ID)
    {
        switch(ID)
        {
            case GameSceneID.Map:
                return "bg/prom_queen_map_music";

            default:
                return "bg/prom_queen_activities_music";
        }

    }
}
