// Replacement for the publisher framework's configuration loading (the framework is not available here).
using LitJson;
using UnityEngine;

/// <summary>
/// Reads configuration rows given as JSON objects (the shape StoreConfigData.GetDBIAPData and
/// GetDBItemData write).
/// </summary>
internal static class ConfigRows
{
    public static T Parse<T>(string json, string model) where T : class
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            return JsonMapper.ToObject<T>(json);
        }
        catch (JsonException e)
        {
            Debug.LogError("[" + model + "] a configuration row could not be read: " + e.Message);
            return null;
        }
    }

    public static JsonData ParseObject(string json, string model)
    {
        JsonData row = null;
        try
        {
            row = string.IsNullOrEmpty(json) ? null : JsonMapper.ToObject(json);
        }
        catch (JsonException e)
        {
            Debug.LogError("[" + model + "] a configuration row could not be read: " + e.Message);
            return null;
        }
        if (row == null || !row.IsObject)
        {
            Debug.LogError("[" + model + "] a configuration row must be a JSON object");
            return null;
        }
        return row;
    }

    public static string GetString(JsonData row, string key)
    {
        if (!row.ContainsKey(key) || row[key] == null)
        {
            return null;
        }
        JsonData value = row[key];
        return value.IsString ? (string)value : value.ToJson();
    }
}
