/*
 * Maps each makeup category to its UI and paint settings. These are the prefab used for its item
 * buttons, the grid layout for its item list, the paint stamp size and the painting guide region.
 * Each method is a pure lookup on the enum value with a fallback for unlisted values. Because of
 * that, a new category gets default settings unless it is added to each switch.
 */
using UnityEngine;

public static class MakeupCategoryTypeExtentions
{
	public static string GetItemButtonPrefabsName(this MakeupCategoryType type)
	{
		switch (type)
		{
            case MakeupCategoryType.Eyeshadow:
                return "button/makeup_item_eyeshadow";
            case MakeupCategoryType.Eyeline:
                return "button/makeup_item_eyeline";
            case MakeupCategoryType.Eyelash:
				return "button/makeup_item_eyelash";
            case MakeupCategoryType.Lipgloss:
                return "button/makeup_item_lipgloss";
            case MakeupCategoryType.Lipstick:
                return "button/makeup_item_lipstick";
            case MakeupCategoryType.Cheek:
                return "button/makeup_item_cheek";
            case MakeupCategoryType.Painting:
                return "button/makeup_item_painting";
            // Any unlisted value, such as None, falls back to the generic "makeup_item" prefab
            // path.
            default:
				return "makeup_item";
		}
	}

	public static GridInfo GetGridInfo(this MakeupCategoryType type)
	{
        GridInfo gridInfo = new GridInfo();

        // Every case uses 250 wide cells and 25 padding at the top and bottom. Only the row height
        // and vertical gap differ: Eyeline 115/0, Lipstick 135/0, Lipgloss 118/20, and all others
        // 160/10.
        switch (type)
        {
            case MakeupCategoryType.Eyeline:
                gridInfo.padding = new RectOffset(0, 0, 25, 25);
                gridInfo.cellSize = new Vector2(250f, 115f);
                gridInfo.spacing = new Vector2(0f, 0f);
                break;
            case MakeupCategoryType.Lipstick:
                gridInfo.padding = new RectOffset(0, 0, 25, 25);
                gridInfo.cellSize = new Vector2(250f, 135f);
                gridInfo.spacing = new Vector2(0f, 0f);
                break;
            case MakeupCategoryType.Lipgloss:
                gridInfo.padding = new RectOffset(0, 0, 25, 25);
                gridInfo.cellSize = new Vector2(250f, 118f);
                gridInfo.spacing = new Vector2(0f, 20f);
                break;
            case MakeupCategoryType.Cheek:
            case MakeupCategoryType.Painting:
                gridInfo.padding = new RectOffset(0, 0, 25, 25);
                gridInfo.cellSize = new Vector2(250f, 160f);
                gridInfo.spacing = new Vector2(0f, 10f);
                break;
            case MakeupCategoryType.Eyelash:
            default:
                gridInfo.padding = new RectOffset(0, 0, 25, 25);
                gridInfo.cellSize = new Vector2(250f, 160f);
                gridInfo.spacing = new Vector2(0f, 10f);
                break;
        }

        return gridInfo;
	}

	public static Vector2 GetPaintSize(this MakeupCategoryType type)
	{
		// Eye categories paint with an 80x80 stamp, lip categories with 64x64, and everything
		// else, including Cheek and Painting, with 128x128.
		if (type == MakeupCategoryType.Eyelash)
		{
			return new Vector2(80f, 80f);
		}
		else if (type == MakeupCategoryType.Eyeshadow)
		{
			return new Vector2(80f, 80f);
		}
		else if (type == MakeupCategoryType.Lipstick)
		{
			return new Vector2(64f, 64f);
		}
		else if (type == MakeupCategoryType.Lipgloss)
		{
			return new Vector2(64f, 64f);
		}
		else
		{
			return new Vector2(128f, 128f);
		}
	}


	public static MakeupPatingType GetPaintingGuideType(this MakeupCategoryType type, int index)
	{
		// The category argument is not consulted. Index 1 gives Forehead, and every other index,
		// including 0 and 2, gives Face.
		switch (index)
		{
            case 1:
                return MakeupPatingType.Forehead;

            default:
                return MakeupPatingType.Face; 
		}
	}

}
