/*
 * Builds and holds the static catalogue of makeup categories and their items. The constructor runs
 * InitData once, and it creates seven categories in a fixed sequence. Each category gets icon
 * paths, a paint-texture setup (mask, layer, colour blending) and a list of item data whose icon,
 * tool and texture paths come from a numbered naming scheme. MakeupCategoryTypeData, the paint
 * data classes and the item classes make up the object graph that the UI and the painting code
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MakeupData
{
	private Dictionary<MakeupCategoryType, MakeupCategoryTypeData> m_CategoryDic;

	private List<MakeupCategoryTypeData> m_CategoryList;

	private static MakeupData _this;

	/// <summary>
	/// Lazily creates one shared object on first access. The constructor is public, so separately
	/// constructed instances can also exist.
	/// </summary>
	public static MakeupData Instance
	{
		get
		{
			if (_this == null)
			{
				_this = new MakeupData();
			}
			return _this;
		}
	}

	public MakeupData()
	{
		InitData();
	}

	private void InitData()
	{
		TabTale.Zenmenia.GameData instance = TabTale.Zenmenia.GameData.Instance;
		MakeupCategoryPaintData_ChangeTexture paintData = new MakeupCategoryPaintData_ChangeTexture();
		m_CategoryDic = new Dictionary<MakeupCategoryType, MakeupCategoryTypeData>();

		MakeupCategoryTypeData data;
		int[] nums;

        // Every category passes -1 as the default item index, so each starts with no default and
        // no selected item.
        data = AddCategoryData(MakeupCategoryType.Eyeshadow, MakeupTargetType.Eyelid, "eyeshadow");
        data.paintData = CreatePaintData_PaintTexture("eyeshadow", 0, false, true);
        nums = new int[] { 1,2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "eyeshadow", nums, -1, true, true);
        
        data = AddCategoryData(MakeupCategoryType.Eyeline, MakeupTargetType.Eyelid, "eyeline");
        // Eyeline uses the eyeshadow mask like Eyeshadow, but paints on layer 1 instead of 0.
        data.paintData = CreatePaintData_PaintTexture("eyeshadow", 1, false, true);
        nums = new int[] { 1,2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "eyeline", nums, -1, false, false);
		
		data = AddCategoryData(MakeupCategoryType.Eyelash, MakeupTargetType.Eyelash, "eyelash");
		data.paintData = CreatePaintData_PaintTexture(string.Empty, 2, false, true);
        // Eyelash numbering starts at 2, so its 11 items have textureIndex 2 to 12 while index
        // runs 0 to 10. The first item's key is therefore "MU_Eyelash_001", but its texture is
        // "..._002".
        nums = new int[] {2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "eyelash", nums, -1, false, false);
		
		data = AddCategoryData(MakeupCategoryType.Lipstick, MakeupTargetType.Lip, "lipstick");
		data.paintData = CreatePaintData_PaintTexture("lip", 0, false, true);
        nums = new int[] {1,2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "lipstick", nums, -1, false, false);
		
		data = AddCategoryData(MakeupCategoryType.Lipgloss, MakeupTargetType.Lip, "lipgloss");
		data.paintData = CreatePaintData_PaintTexture("lip", 0, false, true);
        nums = new int[] {1,2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "lipgloss", nums, -1, false, true);
		
		data = AddCategoryData(MakeupCategoryType.Cheek, MakeupTargetType.Cheek, "cheek");
        data.paintData = CreatePaintData_PaintTexture("cheek", 0, true, true);

        // The twelve colours go in order to the twelve cheek items, making each one a
        // MakeupItemData_ToolColor.
        Color32[] colors = new Color32[] { new Color32(255, 186, 109, 255), new Color32(255, 148, 108, 255), new Color32(255, 127, 125, 255), new Color32(255, 123, 189, 255),
                                            new Color32(255, 157, 240, 255), new Color32(253, 124, 255, 255), new Color32(236, 122, 255, 255), new Color32(211, 102, 255, 255),
                                            new Color32(206, 119, 255, 255), new Color32(160, 124, 255, 255), new Color32(170, 243, 255, 255), new Color32(213, 205, 255, 255)   };
        nums = new int[] { 1,2,3,4,5,6,7,8,9,10,11,12 };
        InitItemDatas(data, "cheek", nums, -1, true, true, colors);

        data = AddCategoryData(MakeupCategoryType.Painting, MakeupTargetType.Lip, "painting");
        data.paintData = CreatePaintData_PaintTexture(string.Empty, 1, true, true);
        nums = new int[] { 1,2,3,4,5,6,7,8,9,10,11,12 };
        // useTool keeps its default of false here, so painting items become plain
        // MakeupItemData_Paint.
        InitItemDatas(data, "painting", nums, -1, true);

		// The list order follows the dictionary's enumeration. The UI builds its tabs in this
		// order and treats positions 1, 3 and 4 specially.
		m_CategoryList = new List<MakeupCategoryTypeData>(m_CategoryDic.Values);
	}

	private MakeupCategoryTypeData AddCategoryData(MakeupCategoryType type, MakeupTargetType targetType, string iconTag)
	{
		MakeupCategoryTypeData data = new MakeupCategoryTypeData();
		data.type = type;
		data.targetType = targetType;
		// For example, "cheek" gives "makeup_category_icon/makeup_icon_cheek", and the selected
		// icon is the same path with "_s" added.
		data.iconPath = "makeup_category_icon/makeup_icon_" + iconTag;
		data.iconSelectedPath = data.iconPath + "_s";

		// Dictionary.Add throws on a repeated category type, so each type can be registered only
		// once.
		m_CategoryDic.Add(type, data);
		return data;
	}

    private MakeupCategoryPaintData_PaintTexture CreatePaintData_PaintTexture(string maskTag, int paintLayerId = 0, bool blendColor = false, bool faceToCamera = true)
	{
		MakeupCategoryPaintData_PaintTexture data = new MakeupCategoryPaintData_PaintTexture();
		data.paintBrushPath = "brush/brush";
		// An empty or null tag gives an empty mask path. Otherwise "lip" gives "mask/lip_mask".
		if (string.IsNullOrEmpty(maskTag))
		{
			data.paintMaskPath = string.Empty;
		}
		else
		{
			data.paintMaskPath = "mask/" + maskTag + "_mask";
		}
        data.paintLayerId = paintLayerId;
        data.paintBlendColor = blendColor;
        data.faceToCameraWhenPaint = faceToCamera;
		return data;
	}

    private void InitItemDatas(MakeupCategoryTypeData categoryData, string pathTag, int[] itemNums, int defaultItemIndex = 0, bool isBigItem = true, bool useTool = false, Color32[] colors = null)
	{
        List<MakeupItemData> datas = new List<MakeupItemData>(itemNums.Length);
        MakeupItemData itemData;
        // For pathTag "eyeshadow" and number 3 this yields the icon
        // "makeup_item_icon/eyeshadow/makeup_eyeshadow_003", the tool icon
        // ".../makeup_eyeshadow_shua_003" and the texture
        // "textures/makeup/eyeshadow/eyeshadow_003".
        string iconPathTag = "makeup_item_icon/" + pathTag + "/makeup_" + pathTag;
        string texturePathTag = "textures/makeup/" + pathTag + "/" + pathTag;
        int colorIndex = 0;
        for (int i = 0; i < itemNums.Length; ++i)
        {
            int textureIndex = itemNums[i];

            // The format pads to three digits: 7 becomes "007" and 12 becomes "012".
            string iconNumTag = textureIndex.ToString("000");
            switch (categoryData.paintData.paintType)
            {
                case MakeupPaintType.ChangeTexture:
                    itemData = new MakeupItemData();
                    break;
                case MakeupPaintType.PaintTexture:
                    string iconPath = iconPathTag + "_shua_" + iconNumTag;
                    // Items take colours in sequence until the array runs out. Any later items
                    // fall back to the tool or plain paint branches below.
                    if (colors != null && colorIndex >= 0 && colorIndex < colors.Length)
                    {
                        itemData = new MakeupItemData_ToolColor(iconPath, colors[colorIndex++]);
                        // Coloured items share one untinted texture without a number suffix, such
                        // as "textures/makeup/cheek/cheek". The colour is applied through
                        // BlendColor.
                        itemData.texturePath = texturePathTag;
                    }
                    else if(useTool)
                    {
                        itemData = new MakeupItemData_Tool(iconPath); 
                    }
                    else
                    {
                        itemData = new MakeupItemData_Paint();
                    }
                    break;
                default:
                    itemData = new MakeupItemData();
                    break;
            }

            // Only items without a texture path yet get the numbered one, so the shared path set
            // for coloured items is kept.
            if (string.IsNullOrEmpty(itemData.texturePath))
            {
                itemData.texturePath = texturePathTag + "_" + iconNumTag;
            }
            itemData.belongCategoryData = categoryData;
            itemData.iconPath = iconPathTag + "_" + iconNumTag;
            itemData.index = i;
            itemData.textureIndex = textureIndex;
            datas.Add(itemData);
        }
        categoryData.itemList = datas;
        // A negative or too-large index, such as the -1 used by every call here, leaves the
        // default and the initial selection null.
        if (0 <= defaultItemIndex && defaultItemIndex < datas.Count)
        {
            categoryData.defaultItemData = datas[defaultItemIndex];
        }
        else
        {
            categoryData.defaultItemData = null;
        }

        categoryData.selectedItemData = categoryData.defaultItemData;
	}

	public List<MakeupCategoryTypeData> CategoryList
	{
		get
		{
			return m_CategoryList;
		}
	}

	public MakeupCategoryTypeData GetCategoryData(MakeupCategoryType category)
	{
		// Linear search that returns null when the category was never registered.
		for (int i = 0; i < m_CategoryList.Count; ++i)
		{
			if (m_CategoryList[i].type == category)
			{
				return m_CategoryList[i];
			}
		}
		return null;
    }

    public float winIncrease
    {
        get
        {
            return 0f;
        }
    }
    public void clearWinIncrease(){
    }
}

public class MakeupCategoryTypeData
{
	public MakeupCategoryType type;

	public MakeupTargetType targetType;

	public string iconPath;

	public string iconSelectedPath;

	public MakeupCategoryPaintData paintData;

	public List<MakeupItemData> itemList;

	public MakeupItemData defaultItemData;

	public MakeupItemData selectedItemData;

	public MakeupCategoryTypeData()
	{
	}
    /// <summary>
    /// Matches on textureIndex, not on list position. For Eyelash, GetItemData(1) returns null and
    /// GetItemData(2) returns the first item. itemList must already be assigned.
    /// </summary>
    public MakeupItemData GetItemData(int textureIndex)
    {
        foreach (var item in itemList)
        {
            if (item.textureIndex == textureIndex)
            {
                return item;
            }
        }
        return null;
    }
}

public class MakeupCategoryPaintData
{
	/// <summary>
	/// Fixed by the subclass constructor. InitItemDatas switches on it to choose which item class
	/// to build.
	/// </summary>
	public MakeupPaintType paintType;

	public MakeupCategoryPaintData(MakeupPaintType type)
	{
		paintType = type;
	}
}

public class MakeupCategoryPaintData_ChangeTexture : MakeupCategoryPaintData
{
	public MakeupCategoryPaintData_ChangeTexture() : base(MakeupPaintType.ChangeTexture)
	{
	}
}

public class MakeupCategoryPaintData_PaintTexture : MakeupCategoryPaintData
{
	/// <summary>
	/// Filled by CreatePaintData_PaintTexture. Here the brush path is always "brush/brush", and the
	/// mask path is empty when no mask tag was given.
	/// </summary>
	public string paintMaskPath;
	public string paintBrushPath;
    public int paintLayerId;
    public bool paintBlendColor;
    public bool faceToCameraWhenPaint;

	public MakeupCategoryPaintData_PaintTexture() : base(MakeupPaintType.PaintTexture)
	{
	}
}
