/*
 * Holds the chosen makeup item index for each makeup category and converts it to and from a
 * LitJson array of category and index pairs. SetItem keeps at most one of lipgloss and lipstick,
 * and CreateRandomData builds a random set from the makeup catalog.
 */
using System.Collections.Generic;
using LitJson;
using System;
using TabTale;

public class CCCharacterMakeupData
{
    public Dictionary<MakeupCategoryType, int> m_SaveDict = new Dictionary<MakeupCategoryType, int>();

    public CCCharacterMakeupData() { }

    /// <summary>
    /// Reads an array of objects with category and index; input that is not an array gives an empty
    /// set, and Dictionary.Add throws if the same category appears twice.
    /// </summary>
    public CCCharacterMakeupData(JsonData saveData)
    {

        if (saveData.IsArray)
        {
            int count = saveData.Count;
            for (int i = 0; i < count; i++)
            {
                JsonData data = saveData[i];
                MakeupCategoryType category = saveData[i]["category"].ToString().GetEnmu<MakeupCategoryType>();
                int index = int.Parse(saveData[i]["index"].ToString());
                m_SaveDict.Add(category, index);
            }
        }
    }

    public void Clear()
    {
        m_SaveDict.Clear();
    }

    /// <summary>
    /// Picking a lip type drops the other, then the category's index is inserted or overwritten.
    /// </summary>
    public void SetItem(MakeupCategoryType category, int index)
    {
        //입술은 광택이나 보통 ㅣ립스틱 중 하나만
        if (category == MakeupCategoryType.Lipgloss)
        {
            m_SaveDict.Remove(MakeupCategoryType.Lipstick);
        }

        if (category == MakeupCategoryType.Lipstick)
        {
            m_SaveDict.Remove(MakeupCategoryType.Lipgloss);
        }

        if (m_SaveDict.ContainsKey(category))
        {
            m_SaveDict[category] = index;
        }
        else
        {
            m_SaveDict.Add(category, index);
        }
    }

    public void RemoveItem(MakeupCategoryType category)
    {
        m_SaveDict.Remove(category);
    }

    public JsonData GetJsonData()
    {
        JsonData array = new JsonData();

        foreach (KeyValuePair<MakeupCategoryType, int> pair in m_SaveDict)
        {
            JsonData data = new JsonData();

            data["category"] = pair.Key.ToString();
            data["index"] = pair.Value;
            array.Add(data);
        }
        // With no entries a string value is returned instead of an array, which the constructor's
        // IsArray check reads back as no makeup.
        if (m_SaveDict.Count == 0)
        {
            array = string.Empty;
        }
        return array;
    }

    public CCCharacterMakeupData Clone()
    {
        //새로운 데이터 받음
        CCCharacterMakeupData morphData = new CCCharacterMakeupData();

        foreach (KeyValuePair<MakeupCategoryType, int> pair in this.m_SaveDict)
        {
            morphData.m_SaveDict.Add(pair.Key, pair.Value);
        }
        return morphData;
    }

    public static CCCharacterMakeupData CreateRandomData()
    {
        CCCharacterMakeupData data = new CCCharacterMakeupData();

        MakeupData makeData = MakeupData.Instance;

        foreach (MakeupCategoryTypeData categoryData in makeData.CategoryList)
        {
            // One random item per catalog category, keyed by the item's own category and storing
            // its textureIndex; afterwards one of the two lip categories is removed at random.
            int random = CCRandom.Range(0, categoryData.itemList.Count);
            MakeupItemData item = categoryData.itemList[random];
            data.m_SaveDict.Add(item.belongCategoryData.type, item.textureIndex);
        }

        if (CCRandom.Bool)
        {
            //입술 메터리얼
            data.m_SaveDict.Remove(MakeupCategoryType.Lipgloss);

        }
        else
        {
            data.m_SaveDict.Remove(MakeupCategoryType.Lipstick);

        }

        return data;
    }
}
