/*
 * Per-type lookups for face morphing: item counts and blend-shape starts used by FaceMorphControl,
 * display orders, defaults, random picks, and the text keys and resource paths built from each
 * type's name.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MorphTypeExtensions
{

    /// <summary>
    /// GetItemSelectStatus reports true only when this holds exactly pIndex for the type.
    /// </summary>
    static Dictionary<FaceMorphType, int> mRecord = new Dictionary<FaceMorphType, int>();

    /// <summary>
    /// Name used in keys and resource paths, the same text as CCEnum.Get (the lower-case member
    /// name), so b_Face gives "b_face".
    /// </summary>
    public static string Get(this FaceMorphType pType)
    {
        return CCEnum.Get(pType);
    }

    public static int GetItemCount(this FaceMorphType pType)
    {
        if (pType == FaceMorphType.EyeBrow || pType == FaceMorphType.EyeColor) return 12; else return 6;
    }

    /// <summary>
    /// First blend shape of each type's block on the head mesh; with 6 items, Mouth uses 0 to 5,
    /// Face 6 to 11, Nose 12 to 17 and Eye 18 to 23. Other types return 0.
    /// </summary>
    public static int GetMorphStartIndex(this FaceMorphType pType)
    {
        switch (pType)
        {
            case FaceMorphType.b_Face: return 6;
            case FaceMorphType.c_Eye: return 18;
            case FaceMorphType.d_Nose: return 12;
            case FaceMorphType.e_Mouth: return 0;
        }
        return 0;
    }

    /// <summary>
    /// Order of 1-based item indices in the list; EyeColor shows item 2 before 1 and Mouth item 4
    /// before 3. Other types, Nose included, get 1 to 6.
    /// </summary>
    public static List<int> GetSortList(this FaceMorphType pType)
    {
        switch (pType)
        {
            case FaceMorphType.b_Face:
            case FaceMorphType.c_Eye: return new List<int>() { 1, 2, 3, 4, 5, 6 };
            case FaceMorphType.EyeBrow: return new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            case FaceMorphType.EyeColor: return new List<int>() { 2, 1, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            case FaceMorphType.e_Mouth: return new List<int>() { 1, 2, 4, 3, 5, 6 };
        }
        return new List<int>() { 1, 2, 3, 4, 5, 6 };
    }

    public static string GetButtonPrefabsName(this FaceMorphType pType)
    {
        if (pType == FaceMorphType.EyeBrow)
        {
            return "FaceMorphItemButton_brow";
        }
        if (pType == FaceMorphType.EyeColor)
        {
            return "FaceMorphItemButton_eyecolor";
        }
        return "FaceMorphItemButton";
    }

    /// <summary>
    /// Example: index 7 gives the FaceMorph scene name, the type name and "007" joined by
    /// underscores.
    /// </summary>
    public static string GetRVKey(this FaceMorphType pType, int pIndex)
    {
        return string.Format("{0}_{1}_{2:D3}", GameSceneID.FaceMorph.GetFlurrySceneName(), pType.Get(), pIndex);
    }

    public static bool GetItemSelectStatus(this FaceMorphType pType, int pIndex)
    {
        if (mRecord.ContainsKey(pType) && mRecord[pType] == pIndex) return true;
        return false;
    }

    /// <summary>
    /// Selected icons add "_s" to the path.
    /// </summary>
    public static string GetCategorySpritePath(this FaceMorphType pType, bool pSelect)
    {
        return string.Format("category/home_icon_{0}{1}", pType.Get(), pSelect ? "_s" : string.Empty);
    }

    public static string GetItemSpritePath(this FaceMorphType pType, int pIndex)
    {
        return string.Format("item/facemorph_{0}_{1:D3}", pType.Get(), pIndex);
    }

    private static string CategoryRecordKey(this FaceMorphType pType)
    {
        return string.Format("FaceMorphType_{0}", pType.Get()).ToLower();
    }

	public static int GetDefaultIndex(this FaceMorphType pType)
	{
		switch(pType)
		{
			case FaceMorphType.e_Mouth:
				return 2;
			case FaceMorphType.c_Eye:
                return 1;
			case FaceMorphType.b_Face:
			case FaceMorphType.d_Nose:
				return 4;
            case FaceMorphType.EyeColor:
                return 2;
            default:
				return 1;
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the maximum, so these give 1 to 6 or 1 to 12.
	/// </summary>
	public static int GetRandomIndex(this FaceMorphType pType)
	{
		switch(pType)
		{
			case FaceMorphType.a_Color:
			case FaceMorphType.b_Face:
			case FaceMorphType.c_Eye:
			case FaceMorphType.d_Nose:
			case FaceMorphType.e_Mouth:
				return Random.Range(1, 6 + 1);
            case FaceMorphType.EyeColor:
            case FaceMorphType.EyeBrow:
                return Random.Range(1, 12 + 1);
            default:
				return Random.Range(1, 6 + 1);
		}
	}

    /// <summary>
    /// The type name is both the folder and the file prefix, and the index is padded to three
    /// digits, so index 3 ends in "_003".
    /// </summary>
    public static string GetTexturePath(this FaceMorphType pType, int index)
    {
        return string.Format("textures/makeup/{0}/{0}_{1:D3}", pType.Get(), index);
    }
    /// <summary>
    /// Six zeros with 100 at the given 0-based index, which must be 0 to 5.
    /// </summary>
    public static int[] GetMorphData(this FaceMorphType pType, int index)
    {
        int[] offset = new int[6];
        offset[index] = 100;
        return offset;
    }
}
