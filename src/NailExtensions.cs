/*
 * Builds resource paths, display names, layout settings and per-category counts for nail
 * categories as extension methods, and wraps a category with a texture index as NailItemData,
 * which carries derived keys and paths. Most paths insert CCEnum.Get(category) into a fixed
 * pattern along with a zero-padded index. GetModelPath alone takes both a finger index and a
 * texture index, and it returns null for categories that have no model.
 */
using UnityEngine;

public static class NailCategoryExtensions
{
    public static string GetCategorySpritePath(this NailCategory category, bool pSelect)
    {
        // Appending "_s" when pSelect is true gives the selected variant of the sprite path.
        return string.Format("nail_category/nails_{0}{1}", CCEnum.Get(category), pSelect ? "_s" : string.Empty);
    }

    public static string GetItemSpritePath(this NailCategory category, int pIndex)
    {
        // The category text fills both the folder and the file prefix, and D3 pads the index to
        // three digits, so index 7 ends in "_007".
        return string.Format("nail_item/{0}/{0}_{1:D3}", CCEnum.Get(category), pIndex);
    }

    public static string GetItemToolPath(this NailCategory category, int pIndex)
    {
        return string.Format("nail_item/{0}/{0}_shua_{1:D3}", CCEnum.Get(category), pIndex);
    }

    public static string GetTexturePath(this NailCategory category, int pIndex)
    {
        return string.Format("nail/{0}/nail_{0}_{1:D3}", CCEnum.Get(category), pIndex);
    }

    public static string GetName(this NailCategory pType)
    {
        // The whole formatted name, prefix included, is lowercased.
        return string.Format("NailSalon_{0}", CCEnum.Get(pType)).ToLower();
    }

    public static string GetItemButtonPrefabsName(this NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Shape: return "button/NailShapeButton";
            case NailCategory.Polish: return "button/NailPolishButton";
            case NailCategory.Pattern: return "button/NailPatternButton";
            case NailCategory.Accessory: return "button/NailAccessoryButton";
            case NailCategory.Ring: return "button/NailringButton";
        }
        // Categories without a dedicated button prefab fall back to the generic item button.
        return "button/NailItemButton";
    }

    public static int GetCount(this NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Shape: return 6;
            case NailCategory.Accessory: return 10;
        }
        // Shape has 6 items, Accessory 10, and every other category 12.
        return 12;
    }

    public static int[] GetSortArray(this NailCategory category)
    {
        // Polish lists 2 to 12, eleven of its 12 indices without 1; Accessory lists all 10 of its
        // indices starting at 7 and wrapping to 1; every other category gets null.
        switch (category)
        {
            case NailCategory.Shape: return null;
            case NailCategory.Polish: return new int[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            case NailCategory.Pattern: return null;
            case NailCategory.Accessory: return new int[] { 7, 8, 9, 10, 1, 2, 3, 4, 5, 6 };
            case NailCategory.Ring: return null;
        }
        return null;
    }

    public static int GetStartIndex(this NailCategory category)
    {
        switch (category)
        {
            // Shape and Pattern start at 2; every other category starts at 1.
            case NailCategory.Shape: return 2;
            case NailCategory.Polish: return 1;
            case NailCategory.Pattern: return 2;
        }
        return 1;
    }

    public static string GetRVKey(this NailCategory category, int pIndex)
    {
        // Joins the nail salon scene name, the category text and a three-digit index.
        return string.Format("{0}_{1}_{2:D3}", GameSceneID.NailSalon.GetSceneName(), CCEnum.Get(category), pIndex);
    }

    public static GridInfo GetGridInfo(this NailCategory category)
    {
        GridInfo info = new GridInfo();
        // All categories share a 200-wide cell and top and bottom padding of 25; only row height
        // and gap differ, so a Ring row takes 60 + 42 = 102 units and a Shape row 150 + 15 = 165.
        info.padding = new RectOffset(0, 0, 25, 25);

        switch (category)
        {
            case NailCategory.Shape:
                info.cellSize = new Vector2(200, 150);
                info.spacing = new Vector2(0, 15);
                break;
            case NailCategory.Pattern:
                info.cellSize = new Vector2(200, 150);
                info.spacing = new Vector2(0, 18);
                break;
            case NailCategory.Polish:
                info.cellSize = new Vector2(200, 150);
                info.spacing = new Vector2(0, 15);
                break;
            case NailCategory.Ring:
                info.cellSize = new Vector2(200, 60);
                info.spacing = new Vector2(0, 42);
                break;
            case NailCategory.Accessory:
                info.cellSize = new Vector2(200, 90);
                info.spacing = new Vector2(0, 28);
                break;
            default:
                info.cellSize = new Vector2(200, 150);
                info.spacing = new Vector2(0, 60);
                break;
        }

        return info;
    }

    public static string GetModelPath(this NailCategory category, int finger_index, int texture_index)
    {
        switch (category)
        {
            //有A-------F形状,用texture_index来指A-------F
            case NailCategory.Shape:
                {
                    // texture_index 1 gives "a" and 3 gives "c"; with finger_index 2 the result is
                    // "nail/shape/nail_c_02".
                    string alphaTan = Chr(Asc("a") + ( texture_index - 1 ));
                    return string.Format("nail/shape/nail_{0}_{1:D2}", alphaTan, finger_index);
                }

            case NailCategory.Ring:
                // Ring and Accessory models depend only on texture_index; finger_index is ignored.
                return string.Format("nail/ring/ring_{0:D3}", texture_index);
            case NailCategory.Accessory:
                return string.Format("nail/accessories/girl_accessories_{0:D3}", texture_index);
        }

        // Polish, Pattern and any other category have no model, so an error is logged and null
        // returned.
        Debug.LogError(category.ToString() + " : doesn't hava ModelPath!");

        return null;
    }

    public static int Asc(string character)
    {
        // Only one-character strings are accepted; anything else throws.
        if (character.Length == 1)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            int intAsciiCode = (int)asciiEncoding.GetBytes(character)[0];
            return (intAsciiCode);
        }
        else
        {
            throw new System.Exception("Character is not valid.");
        }

    }

    /// <summary>  
    /// 将指定的 Unicode 字符的值的 ASCII 字符监督转换为一个 Char 对象。  
    /// </summary>  
    public static string Chr(int asciiCode)
    {
        // Codes outside 0 to 255 throw; a code in range becomes a one-character string.
        if (asciiCode >= 0 && asciiCode <= 255)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            byte[] byteArray = new byte[] { (byte)asciiCode };
            string strCharacter = asciiEncoding.GetString(byteArray);
            return (strCharacter);
        }
        else
        {
            throw new System.Exception("ASCII Code is not valid.");
        }

    }
}

public class NailItemData
{
    public NailCategory category;

    public int texture_index;

    public string key;

    public NailItemData(NailCategory _category, int _index)
    {
        category = _category;
        texture_index = _index;
        // The key uses the enum's ToString name rather than CCEnum.Get, so Polish with index 5
        // gives "nailsalon_Polish_005".
        key = string.Format("nailsalon_{0}_{1:D3}", _category.ToString(), _index);
    }

    public string GetIconPath()
    {
        return category.GetItemSpritePath(texture_index);
    }

    public string GetToolPath()
    {
        return category.GetItemToolPath(texture_index);
    }

    public string GetKey(int index)
    {
        // Formats the index passed in, not texture_index: Polish with 5 gives "Nail
        // Salon_Polish_005".
        return string.Format("Nail Salon_{0}_{1:D3}", category.ToString(), index);
    }
}
