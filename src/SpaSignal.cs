/*
 * Defines the spa steps and the lookups used around the scene for each step: the next step, icon
 * sprite paths, paint layer numbers, overlay mask textures and plant paths. The numeric enum
 * values matter, because GetPaintLayer builds layer ids from them. The file also declares a
 * category signal and SpaItemData, which records which of a fixed set of positions are finished.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// GetPaintLayer uses these numbers, so renumbering a value moves that step's paint layer;
/// PimpleSwab is 8 even though it is painted right after Pimple.
/// </summary>
public enum SpaCategory
{
    None = -1,

    Cleanser = 0,

    Mask = 1,

    Pimple = 2,

    Nosestrip = 3,

    Steam = 4,

    Pouch = 5,

    Concealer = 6,

    Perfume = 7,

    PimpleSwab = 8
}

public static class SpaCategoryExtensions
{
    /// <summary>
    /// Walks the step chain from Cleanser through Perfume. Perfume returns itself, so the chain
    /// stops there, and PimpleSwab or None map to None.
    /// </summary>
    public static SpaCategory GetNext(this SpaCategory category)
    {
        switch (category)
        {
            case SpaCategory.Cleanser:
                return SpaCategory.Mask;
            case SpaCategory.Mask:
                return SpaCategory.Pimple;
            case SpaCategory.Pimple:
                return SpaCategory.Nosestrip;
            case SpaCategory.Nosestrip:
                return SpaCategory.Steam;
            case SpaCategory.Steam:
                return SpaCategory.Pouch;
            case SpaCategory.Pouch:
                return SpaCategory.Concealer;
            case SpaCategory.Concealer:
                return SpaCategory.Perfume;
            case SpaCategory.Perfume:
                return SpaCategory.Perfume;
            default:
                return SpaCategory.None;

        }
    }

    /// <summary>
    /// The scene type does not affect the result; categories without an icon get the literal string
    /// "null".
    /// </summary>
    public static string GetSpriteName_Normal(this SpaCategory category , DressType _Scenetype)
    {
        switch (category)
        {
            case SpaCategory.Cleanser:
                return "spa_category/ico_cleanser_01";
            case SpaCategory.Mask:
                return "spa_category/ico_mask_01";
            case SpaCategory.Pimple:
                return "spa_category/ico_pimple_01";
            case SpaCategory.Nosestrip:
                return "spa_category/ico_nosestrip_01";
            case SpaCategory.Steam:
                return "spa_category/ico_steam_front_01";
            case SpaCategory.Pouch:
                return "spa_category/ico_pouch_01";
            case SpaCategory.Concealer:
                return "spa_category/ico_concealer_01";
            case SpaCategory.Perfume:
                return "spa_category/ico_perfumer_01";
            default:
                return "null";

        }
    }

    /// <summary>
    /// Same mapping as the normal icons, but with the _02 suffix for the selected state.
    /// </summary>
    public static string GetSpriteName_Selected(this SpaCategory category, DressType _Scenetype)
    {
        switch (category)
        {
            case SpaCategory.Cleanser:
                return "spa_category/ico_cleanser_02";
            case SpaCategory.Mask:
                return "spa_category/ico_mask_02";
            case SpaCategory.Pimple:
                return "spa_category/ico_pimple_02";
            case SpaCategory.Nosestrip:
                return "spa_category/ico_nosestrip_02";
            case SpaCategory.Steam:
                return "spa_category/ico_steam_front_02";
            case SpaCategory.Pouch:
                return "spa_category/ico_pouch_02";
            case SpaCategory.Concealer:
                return "spa_category/ico_concealer_02";
            case SpaCategory.Perfume:
                return "spa_category/ico_perfumer_02";
            default:
                return "null";

        }
    }
    public static int GetPaintLayer(this SpaCategory category)
    {
        // For example, Cleanser gives 300, Concealer 306 and PimpleSwab 308; None gives 299.
        return 300 + (int)category;
    }

    /// <summary>
    /// Only categories painted as full-canvas overlays have a texture here; Pimple, Perfume and
    /// PimpleSwab get an empty string.
    /// </summary>
    public static string GetMaskName(this SpaCategory category)
    {
        switch (category)
        {
            case SpaCategory.Cleanser:
                return "Spa/cleanser_002";
            case SpaCategory.Mask:
                return "Spa/mask_004";
            case SpaCategory.Nosestrip:
                return "Spa/noseStrip_001";
            case SpaCategory.Steam:
                return "Spa/steam_001";
           case SpaCategory.Pouch:
                return "Spa/pouch_001";
            case SpaCategory.Concealer:
                return "Spa/concealer";
            default:
                return string.Empty;

        }
    }

    /// <summary>
    /// Each step has its own path, and None or PimpleSwab get an empty string.
    /// </summary>
    public static string GetPlantName(this SpaCategory category)
    {
        switch (category)
        {
            case SpaCategory.Cleanser:
                return "spa_plant/cleaner";
            case SpaCategory.Mask:
                return "spa_plant/mask";
            case SpaCategory.Pimple:
                return "spa_plant/pimple";
            case SpaCategory.Nosestrip:
                return "spa_plant/nosestrip";
            case SpaCategory.Steam:
                return "spa_plant/steam";
            case SpaCategory.Pouch:
                return "spa_plant/pouch";
            case SpaCategory.Concealer:
                return "spa_plant/concealer";
            case SpaCategory.Perfume:
                return "spa_plant/perfume";
            default:
                return string.Empty;

        }
    }
}

public class SpaCategorySignal : Signal<SpaCategory>
{
}

/// <summary>
/// Records finished positions as indices into m_PosData.
/// </summary>
public class SpaItemData
{
    public List<Vector2> m_PosData;
    public List<int> m_FinishedData = new List<int>();
    public SpaItemData(params Vector2[] array)
    {
        // The params array is copied into a new list.
        m_PosData = new List<Vector2>(array);
    }

    public void Clear()
    {
        m_FinishedData.Clear();
    }

    public bool IsFinished(int index)
    {
        return m_FinishedData.Contains(index);
    }

    public void AddFinished(int index)
    {
        // Repeats are ignored, so the count used by IsAllFinished counts each index once.
        if (m_FinishedData.Contains(index)) return;
        m_FinishedData.Add(index);
    }

    public bool IsAllFinished()
    {
        // Completion compares counts only; for example, the two pouch spots are done once indices
        // 0 and 1 have been added.
        return m_FinishedData.Count == m_PosData.Count;
    }
}
