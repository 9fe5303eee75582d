/*
 * Loads the text tables lazily, the first time Get is called, so callers need no setup step. Load
 * fills both dictionaries from JSON resources through LoadTable. Get then tries the device table
 * before the English one. LoadTable returns an empty dictionary when a file is missing, empty,
 * unreadable or not an object, so lookups never meet a null table.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's texts by key, in the device language. Each language's table is a JSON object of
/// key to text in Resources at "Localization/&lt;GameLanguage&gt;" (e.g. "Localization/English").
/// A key the language lacks is looked up in English; a key found nowhere is returned as it is.
/// </summary>
public static class GameLocalization
{
    private const string TablePath = "Localization/";

    private static Dictionary<string, string> m_Texts;
    private static Dictionary<string, string> m_EnglishTexts;

    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        // A null m_Texts means nothing is loaded yet; Load sets both dictionaries together.
        if (m_Texts == null)
        {
            Load();
        }
        string text;
        if (m_Texts.TryGetValue(key, out text) || m_EnglishTexts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private static void Load()
    {
        m_EnglishTexts = LoadTable(GameLanguage.English);
        GameLanguage language = GetLanguage();
        // On an English device both fields share one dictionary, so the English file is read only
        // once.
        m_Texts = language == GameLanguage.English ? m_EnglishTexts : LoadTable(language);
    }

    private static GameLanguage GetLanguage()
    {
        switch (Application.systemLanguage)
        {
            // Plain Chinese counts as Simplified.
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return GameLanguage.ChineseSimplified;
            case SystemLanguage.ChineseTraditional:
                return GameLanguage.ChineseTraditional;
            case SystemLanguage.Japanese:
                return GameLanguage.Japanese;
            case SystemLanguage.Korean:
                return GameLanguage.Korean;
            case SystemLanguage.Russian:
                return GameLanguage.Russia;
            default:
                return GameLanguage.English;
        }
    }

    private static Dictionary<string, string> LoadTable(GameLanguage language)
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        // The path comes from the enum member's name, so GameLanguage.Russia reads
        // "Localization/Russia", and renaming a member means renaming its resource.
        TextAsset asset = Resources.Load<TextAsset>(TablePath + language);
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            // An empty table sends every lookup on to English, or back to the key itself.
            return texts;
        }
        JsonData table;
        try
        {
            table = JsonMapper.ToObject(asset.text);
        }
        catch (JsonException e)
        {
            Debug.LogWarning("GameLocalization: table " + language + " does not read: " + e.Message);
            return texts;
        }
        if (!table.IsObject)
        {
            Debug.LogWarning("GameLocalization: table is not a JSON object: " + language);
            return texts;
        }
        foreach (string key in table.Keys)
        {
            texts[key] = table[key].GetString();
        }
        return texts;
    }
}
