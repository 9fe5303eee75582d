/*
 * Holds a character's ID, worn items, hair color, morph data and makeup data for saving. An
 * instance is built fresh from an ID, from a live CCCharacterControl, from LitJson data, or at
 * random. GetJsonData writes the same keys the JSON constructor reads, storing each item in its
 * CCDressItemData.ToString form, which the CCDressItemData string constructor parses back.
 */
using UnityEngine;


using System.Collections.Generic;

using LitJson;

public class CCCharacterSaveData
{
    public GameCharacterID characterID;
    public List<CCDressItemData> m_DressList;
    public Color m_HairColor;
    public CCCharacterMorphData m_MorphData;
    public CCCharacterMakeupData m_MakeupData;

    /// <summary>
    /// A fresh character with no items, a fixed default hair color and new morph and makeup data.
    /// </summary>
    public CCCharacterSaveData(GameCharacterID ID)
    {
        characterID = ID;
        m_DressList = new List<CCDressItemData>();
        m_HairColor = new Color32(255, 147, 11, 255);
        m_MorphData = new CCCharacterMorphData();
        m_MakeupData = new CCCharacterMakeupData();
    }

    /// <summary>
    /// Snapshot of the character's current dress. Makeup is cloned; a character with no loaded body
    /// gets new morph data.
    /// </summary>
    public CCCharacterSaveData(CCCharacterControl character)
    {
        characterID = character.CharacterID;
        m_DressList = character.Dress.GetDressData();
        m_HairColor = character.Dress.HairColor;
        m_MakeupData = character.Dress.MakeupData.Clone();
        if (character.Dress.body != null)
            m_MorphData = character.Dress.body.m_MorphData;
        else
            m_MorphData = new CCCharacterMorphData();
    }

    /// <summary>
    /// Every key is optional. A missing "hair_data" leaves the color at default(Color), all
    /// channels zero, a missing "ID" leaves the enum's default, and a non-array "dress_data" gives
    /// an empty list.
    /// </summary>
    public CCCharacterSaveData(JsonData jsonData)
    {
        m_DressList = new List<CCDressItemData>();

        if (jsonData.ContainsKey("dress_data"))
        {
            var dressList = jsonData["dress_data"];

            if (dressList.IsArray)
            {
                var count = dressList.Count;
                for (var i = 0; i < count; i++)
                {
                    // Each element is read as text such as "scene|category|2|5|" and parsed by
                    // CCDressItemData.
                    var dressStr = dressList[i].ToString();
                    var dressItem = new CCDressItemData(dressStr);
                    m_DressList.Add(dressItem);
                }
            }
        }

        if (jsonData.ContainsKey("hair_data"))
        {
            m_HairColor = CCTool.StringToColor(jsonData["hair_data"].ToString());
        }

        if (jsonData.ContainsKey("morph_data"))
            m_MorphData = new CCCharacterMorphData(jsonData["morph_data"]);
        else
            m_MorphData = new CCCharacterMorphData(); // new players will not have morph data.

        if (jsonData.ContainsKey("makeup_data"))
            m_MakeupData = new CCCharacterMakeupData(jsonData["makeup_data"]);
        else
            m_MakeupData = new CCCharacterMakeupData();


        if (jsonData.ContainsKey("ID"))
        {
            characterID = CCTool.GetEnmu<GameCharacterID>(jsonData["ID"].ToString());
        }
    }

    public JsonData GetJsonData()
    {
        var jsonData = new JsonData();

        var dressList = new JsonData();
        foreach (var item in m_DressList)
        {
            dressList.Add(item.ToString());
        }

        jsonData["ID"] = characterID.ToString();
        jsonData["dress_data"] = dressList;
        jsonData["hair_data"] = CCTool.ColorToString(m_HairColor);
        jsonData["morph_data"] = m_MorphData.GetJsonData();
        jsonData["makeup_data"] = m_MakeupData.GetJsonData();

        return jsonData;
    }

    /// <summary>
    /// Girl gets a random dress list using the reject values, hair color, morph and makeup. Boy
    /// gets only a random dress list with zero rejects and keeps the other constructor defaults.
    /// Any other ID returns null.
    /// </summary>
    public static CCCharacterSaveData CreateRandomSaveData(GameCharacterID id, int rejectFront = 0, int rejectBack = 0)
    {
        CCCharacterSaveData saveData = null;
        switch (id)
        {
            case GameCharacterID.Girl:

                saveData = new CCCharacterSaveData(GameCharacterID.Girl)
                {
                    m_DressList = DressData.Instance.GetRandomDressData(DressType.Girl, rejectFront, rejectBack),
                    m_HairColor = HairSalonData.GetRandomHairColor(),
                    m_MorphData = CCCharacterMorphData.CreateRandomData(),
                    m_MakeupData = CCCharacterMakeupData.CreateRandomData()
                };

                break;
            case GameCharacterID.Boy:
                saveData = new CCCharacterSaveData(GameCharacterID.Boy)
                {
                    m_DressList = DressData.Instance.GetRandomDressData(DressType.Boy,0,0)
                };
                break;
        }

        return saveData;
    }

    /// <summary>
    /// Returns the itemIndex of the first HairFront item in list order, or 0 when there is none.
    /// </summary>
    public int GetHairFrontIndex()
    {
        var count = m_DressList.Count;
        for (var i = 0; i < count; i++)
        {
            var item = m_DressList[i];

            if (item.category == DressCategory.HairFront)
            {
                return item.itemIndex;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same search for the first HairBack item.
    /// </summary>
    public int GetHairBackIncex()
    {
        var count = m_DressList.Count;
        for (var i = 0; i < count; i++)
        {
            var item = m_DressList[i];

            if (item.category == DressCategory.HairBack)
            {
                return item.itemIndex;
            }
        }

        return 0;
    }
}
