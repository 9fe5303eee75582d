/*
 * Holds a saved gold balance and a list of bought item keys, both stored in GameGoldData. The key
 * list is kept in m_DataStr as a JSON array string. BuyData parses that string the first time it
 * is read, and SaveData writes it back as an array after each addition. Setting Gold saves
 * immediately.
 */
using System;
using LitJson;
using System.Collections.Generic;

public class GameGoldModel : TabTale.StateModel<TabTale.GameGoldData>
{
    private List<string> m_LocalBuyData;
    private List<string> BuyData
    {
        get
        {
            // Parsing happens on first use only; after that the in-memory list is authoritative
            // and m_DataStr is only written, never re-read.
            if (this.m_LocalBuyData == null)
            {
                InitData();
            }
            return this.m_LocalBuyData;
        }
    }
    protected void
    InitData()
    {
        
        m_LocalBuyData = new List<string>();
        var jsDataStr = _data.m_DataStr;
        JsonData data = JsonMapper.ToObject(jsDataStr);
        // A JSON value that is not an array leaves the list empty, and the next SaveData
        // overwrites m_DataStr with an array.
        if (data.IsArray)
        {
            for (int i = 0, length = data.Count; i < length; i++)
            {
                m_LocalBuyData.Add(data[i].ToString());
                
            }
        }

    }

    public int Gold
    {
        get { return _data.m_gold; }
        set
        {         
			_data.m_gold=value;
			Save();
         
        }
    }

    public void AddItem(string key)
    {
        // Duplicates are ignored, so each key is stored once and nothing is saved when the key is
        // already present.
        if (this.BuyData.Contains(key))
            return;
        this.BuyData.Add(key);
        this.SaveData();
    }

    public bool ContainsItem(string key)
    {
        return true;
    }
    protected void SaveData()
    {
        JsonData data = new JsonData();
        foreach (var item in this.BuyData)
        {
            
            data.Add(item);
        }
        this._data.m_DataStr =data.ToJson();
        this.Save();
    }

    
    
}
