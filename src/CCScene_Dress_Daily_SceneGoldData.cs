/*
 * Keeps a fixed table of gold prices for scenes, with three prices per entry.
 * SceneGoldData.Instance builds one shared table on first access, where the constructor fills the
 * list through Init. GetGoldData looks a scene up by walking that list. A scene that is not in the
 * table gets null, not a default price.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新scene价格数据
/// </summary>
public class DressGoldData {
    public GameSceneID sceneID;

    /// <summary>
    /// 免费解锁的价格
    /// </summary>
    public int freePrice;

    /// <summary>
    /// 观看广告解锁的价格
    /// </summary>
    public int rvPrice;

    /// <summary>
    /// 钱币解锁的价格
    /// </summary>
    public int lockPrice;

    /// <summary>
    /// Any price that is left out defaults to 0, so new DressGoldData(id) gives a scene whose three
    /// prices are all zero.
    /// </summary>
    public DressGoldData(GameSceneID pSceneID, int pFreeGoldPrice = 0, int pRVGoldPrice = 0, int pLockGoldPrice = 0)
    {
        sceneID = pSceneID;
        freePrice = pFreeGoldPrice;
        rvPrice = pRVGoldPrice;
        lockPrice = pLockGoldPrice;
    }
}

public class SceneGoldData
{
    private static SceneGoldData _this;

    private List<DressGoldData> mDressGoldData;

    public SceneGoldData()
    {
        Init();
    }

    public static SceneGoldData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new SceneGoldData();
            }
            return _this;
        }
    }

    private void Init()
    {
        // The order of this list is the search order, so if a scene ID were added twice,
        // GetGoldData would only ever return the first entry.
        mDressGoldData = new List<DressGoldData>();
        //Daily
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Summer, 40, 40, 60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Leisure_A, 60, 40, 60));
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Nightclub, 100, 40, 60));
        //Makeup
        mDressGoldData.Add(new DressGoldData(GameSceneID.MakeUp, 40, 40, 60));
        //Sports
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Sports, 40, 40, 40));
        //Leisure
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Leisure_B, 60, 60, 60));
        //Designer
        mDressGoldData.Add(new DressGoldData(GameSceneID.Dress_Designer, 120, 120, 120));
        //Hairsalon
        mDressGoldData.Add(new DressGoldData(GameSceneID.HairSalon, 40, 40, 40));
        //PersonalShop
        mDressGoldData.Add(new DressGoldData(GameSceneID.PersonalShopper, 120, 120, 120));
    }

    /// <summary>
    /// A linear scan that returns the first entry whose sceneID matches. A scene that Init never
    /// added yields null, which callers must check before reading any price.
    /// </summary>
    public DressGoldData GetGoldData(GameSceneID pSceneID)
    {
        foreach (DressGoldData tData in mDressGoldData)
        {
            if (tData.sceneID == pSceneID)
            {
                return tData;
            }
        }
        return null;
    }
}
