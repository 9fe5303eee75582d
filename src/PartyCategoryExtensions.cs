using UnityEngine;

public static class PartyCategoryExtensions
{
    public static string GetName(this PartyCategory category)
    {
        return string.Format("Party_{0}", CCEnum.Get(category)).ToLower();
    }

    public static string GetCategorySpritePath(this PartyCategory category, bool pSelect)
    {
        // Selected icons add the "_s" suffix to the category sprite name.
        return string.Format("party_category/party_{0}{1}", CCEnum.Get(category), pSelect ? "_s" : string.Empty);
    }

    public static string GetItemSpritePath(this PartyCategory category, int pIndex)
    {
        // The index is zero-padded to three digits, so Floor index 2 gives
        // "party_item/floor/party_floor_002".
        return string.Format("party_item/{0}/party_{0}_{1:D3}", CCEnum.Get(category), pIndex);
    }

    /// <summary>
    /// Resource path of the prefab placed on the stage or fired as an effect. Recorded videos keep
    /// these paths, and the replay finds its scene light by "dance_light" and its music by "audio"
    /// in the object name, so the light and music prefabs carry those words; the speakers (Audio)
    /// are named "speaker" so they are never taken for the music.
    /// </summary>
    public static string GetItemScenePrefabsName(this PartyCategory category, int pIndex)
    {
        switch (category)
        {
            case PartyCategory.Bg: return string.Format("dance/bg/dance_bg_{0:D3}", pIndex);
            case PartyCategory.Floor: return string.Format("dance/floor/dance_floor_{0:D3}", pIndex);
            case PartyCategory.Audio: return string.Format("dance/speaker/dance_speaker_{0:D3}", pIndex);
            case PartyCategory.Light: return string.Format("dance/light/dance_light_{0:D3}", pIndex);
            case PartyCategory.Music: return string.Format("dance/music/dance_audio_{0:D3}", pIndex);
        }
        // The four dance effect categories share one folder.
        return string.Format("dance/effect/dance_{0}_{1:D3}", CCEnum.Get(category), pIndex);
    }

    /// <summary>
    /// Stage categories have 6 items, numbered 1 to 6 (the stage guide points at the third one);
    /// every effect category has 4.
    /// </summary>
    public static int GetCount(this PartyCategory category)
    {
        switch (category)
        {
            case PartyCategory.Bg:
            case PartyCategory.Floor:
            case PartyCategory.Audio:
            case PartyCategory.Light:
            case PartyCategory.Music:
                return 6;
        }
        return 4;
    }

    /// <summary>
    /// The key combines the scene name, the category and a three-digit index, so the same item
    /// gives the same key on every call.
    /// </summary>
    public static string GetRVKey(this PartyCategory category, int pIndex)
    {
        return string.Format("{0}_{1}_{2:D3}", GameSceneID.Party.GetSceneName(), CCEnum.Get(category), pIndex);
    }

    public static GridInfo GetGridInfo(this PartyCategory category)
    {
        GridInfo info = new GridInfo();
        // All categories share 25 top and bottom padding; only the music list has lower cells.
        info.padding = new RectOffset(0, 0, 25, 25);

        switch (category)
        {
            case PartyCategory.Music:
                info.cellSize = new Vector2(200, 120);
                info.spacing = new Vector2(0, 20);
                break;
            default:
                info.cellSize = new Vector2(200, 150);
                info.spacing = new Vector2(0, 15);
                break;
        }

        return info;
    }
}
