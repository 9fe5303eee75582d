/*
 * Scene view that keeps saved appearance data per character ID, persists it as JSON under the
 * dress_save key of the injected record model, and builds the main character from it. Start loads
 * the record into the dictionary; SetCharacter only picks the ID, and InitMainCharacter then swaps
 * the main character, destroying one of another ID and building the chosen one from its saved or
 * default data. SaveCharacterDress copies a character's current state back into the dictionary and
 * writes the whole dictionary out.
 */
using TabTale;
using System.Collections.Generic;
using System.Text;
using System.Runtime;
using LitJson;
using TabTale.Zenmenia;
using UnityEngine;

public class CCCharacterManager : GameView
{
    [Inject]
    public GameRecordStateModel m_record { get; set; }

    CCCharacterControl m_MainCharacter;
    public CCCharacterControl MainCharacter
    {
        get { return m_MainCharacter; }
    }


    public CCCharacterControl TargetCharacter { get; set; }
    GameCharacterID m_CurCharacterID = GameCharacterID.Girl;
    public GameCharacterID MainCharacterID
    {
        get { return m_CurCharacterID; }
    }

    GameObjectState saveState = new GameObjectState();

    Dictionary<GameCharacterID, CCCharacterSaveData> m_SaveData = new Dictionary<GameCharacterID, CCCharacterSaveData>();


    protected override void Start()
    {
        base.Start();
        Init();
        Load();
    }

    /// <summary>
    /// Does nothing when the current main character already has the chosen ID, so repeated calls
    /// keep the existing object.
    /// </summary>
    public void InitMainCharacter()
    {
        if (m_MainCharacter != null && m_MainCharacter.CharacterID == m_CurCharacterID)
        {
            return;
        }
        if (m_MainCharacter != null)
        {
            Destroy(m_MainCharacter.gameObject);
            m_MainCharacter = null;
        }
        m_MainCharacter = LoadCharacter(m_CurCharacterID, transform);
        m_MainCharacter.InitShadow();
    }

    public void SaveState()
    {
        //모델모양 저장하기 위함
        if (m_MainCharacter == null)
        {
            return;
        }
        // Puts the main character back at world zero with its starting rotation, stops animation
        // and resets the shadow.
        m_MainCharacter.SetDefaultPositon();
        m_MainCharacter.Animation.Stop();
        m_MainCharacter.InitShadow();
    }
    public void LoadState()
    {
        if (m_MainCharacter == null)
        {
            return;
        }
        m_MainCharacter.gameObject.SetActive(false);
    }
    #region 캐릭터 생성

    /// <summary>
    /// Only records the ID here and in GameData; the visible character changes on the next
    /// InitMainCharacter call.
    /// </summary>
    public void SetCharacter(GameCharacterID ID)
    {
        if (m_MainCharacter != null && m_CurCharacterID == ID)
        {
            return;
        }
        m_CurCharacterID = ID;
        GameData.CurCharaterID = ID;
    }

    public CCCharacterControl LoadCharacter(GameCharacterID ID, Transform parent)
    {
        CCCharacterSaveData saveData = GetCharacterData(ID);
        CCCharacterControl character = CCCharacterControl.CreateCharacter(saveData, parent);
        return character;
    }

    public CCCharacterSaveData GetCharacterData(GameCharacterID ID)
    {
        if (m_SaveData.ContainsKey(ID))
        {
            return m_SaveData[ID];
        }

        // An unknown ID gets fresh default data that is not stored, so it is rebuilt on every call
        // until data for that ID is stored.
        return new CCCharacterSaveData(ID);
    }

    public List<CCDressItemData> GetDressData(GameCharacterID ID = GameCharacterID.Girl)
    {
        if (m_SaveData.ContainsKey(ID))
        {
            return m_SaveData[ID].m_DressList;
        }

        List<CCDressItemData> items = new List<CCDressItemData>();

        return items;
    }

    public void SetDressData(CCCharacterSaveData data)
    {
        if (!m_SaveData.ContainsKey(data.characterID))
        {
            m_SaveData.Add(data.characterID, data);
        }
        else
        {
            m_SaveData[data.characterID] = data;
        }
    }

    /// <summary>
    /// 의상 세팅 있으면 바꿔주고, 첫 생성이면 기본 복장 저장함
    /// </summary>
    public void SaveCharacterDress(CCCharacterControl character)
    {
        SetDressData(character.GetSaveData());
        Save();
    }

    public void Save()
    {

        //json array
        JsonData array = new JsonData();

        foreach (KeyValuePair<GameCharacterID, CCCharacterSaveData> pair in m_SaveData)
        {
            JsonData data = new JsonData();

            data["ID"] = pair.Key.ToString();
            data["data"] = pair.Value.GetJsonData();
            array.Add(data);
        }
        // A JsonData that never had Add called is not an array, so with no saved characters
        // nothing is written and the old record stays.
        if (array.IsArray && m_record != null)
        {
            m_record.SetData("dress_save", array.ToJson());
        }
    }

    void Load()
    {
        if (m_record == null)
        {
            return;
        }
        string json = m_record.GetString("dress_save");
        JsonData array = JsonMapper.ToObject(json);

        if (!array.IsArray)
        {
            return;
        }

        int count = array.Count;
        for (int i = 0; i < count; i++)
        {
            // Entries are keyed by the ID carried inside the save data through SetDressData, so a
            // later entry for the same character replaces an earlier one.
            string id = array[i]["ID"].ToString();
            JsonData jsonData = array[i]["data"];

            CCCharacterSaveData data = new CCCharacterSaveData(jsonData);
            SetDressData(data);
        }
    }


    void Init()
    {
    }
    #endregion

}
