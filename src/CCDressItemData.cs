/*
 * Identifies one dress item by scene, category, item index and color index. It turns these into
 * resource paths, a translation key and a pipe-separated string. ToString's output is the form the
 * string constructor parses and the form save data stores. Numbers in paths are padded to three
 * digits, so item 5 appears as "005".
 */
using System;

[Serializable]
public struct CCDressItemData
{
    public DressType scene;
    public DressCategory category;
    public int colorIndex;
    public int itemIndex;

    /// <summary>
    /// colorIndex defaults to 1.
    /// </summary>
    public CCDressItemData(DressType _scene, DressCategory _category, int _index, int _colorIndex = 1)
    {
        this.scene = _scene;
        this.category = _category;
        this.colorIndex = _colorIndex;
        this.itemIndex = _index;
    }

    /// <summary>
    /// Expects at least four '|' parts: scene, category, color, item. The empty fifth part left by
    /// ToString's trailing '|' is ignored, and int.Parse throws on a part that is not a number.
    /// </summary>
    public CCDressItemData(string str)
    {
        var list = str.Split('|');
        scene = CCTool.GetEnmu<DressType>(list[0].ToString());
        category = CCTool.GetEnmu<DressCategory>(list[1].ToString());
        colorIndex = int.Parse(list[2]);
        itemIndex = int.Parse(list[3]);
    }

    public void Init(DressCategory _type, int _index, int _colorIndex = 1)
    {
        this.category = _type;
        this.colorIndex = _colorIndex;
        this.itemIndex = _index;
    }

    /// <summary>
    /// Color 2 and item 5 write "&lt;scene&gt;|&lt;category&gt;|2|5|", ending with a '|'.
    /// </summary>
    public override string ToString()
    {
        var str = string.Empty;
        str += scene.ToString() + "|";
        str += category.ToString() + "|";
        str += colorIndex.ToString() + "|";
        str += itemIndex.ToString() + "|";

        return str;
    }

    /// <summary>
    /// Same text as ToString but without the trailing '|'.
    /// </summary>
    public string GetFlurryKey()
    {
        var str = string.Empty;
        str += scene.ToString() + "|";
        str += category.ToString() + "|";
        str += colorIndex.ToString() + "|";
        str += itemIndex.ToString();
        return str;
    }

    /// <summary>
    /// True when scene and category match but the item differs, or the item matches in another
    /// color; false when identical or when scene or category differ.
    /// </summary>
    public bool IsDiffType(CCDressItemData right)
    {
        if (this.scene == right.scene &&
            this.category == right.category &&
            this.itemIndex == right.itemIndex &&
            this.colorIndex != right.colorIndex)
            return true;

        if (this.scene == right.scene &&
            this.category == right.category &&
            this.itemIndex != right.itemIndex)
            return true;

        return false;
    }

    public string GetDressIconPath(string name)
    {
        string path;
        var s = CCEnum.Get(scene, 0);
        var c = CCEnum.Get(category, 0);

        // Item 5 in color 2 gives ".../icon/<s>_<c>_005_color_002"; item 0 gives the atlas name
        // used for no item.
        if (itemIndex != 0)
        {
            path = string.Format("{0}/{1}/icon/{0}_{1}_{2:D3}_color_{3:D3}",
                s, c, itemIndex, colorIndex);
        }
        else
        {
            path = "dressup_uiatlas_none";
        }

        return path;

    }

    public string GetDressIconImage()
    {
        string path;
        var s = CCEnum.Get(scene, 0);

        var c = CCEnum.Get(category, 0);

        if (itemIndex != 0)
        {
            path = string.Format("UI/{0}/{1}/DUICON_{0}_{1}_{2:D3}_color_{3:D3}",
                s, c, itemIndex, colorIndex);
        }
        else
        {
            path = "dressup_uiatlas_none";
        }

        return path;
    }

    /// <summary>
    /// 번역시 사용
    /// </summary>
    public string GetDressItemName()
    {
        string str;

        var s = CCEnum.Get(scene, 0);

        var c = CCEnum.Get(category, 0);

        // Item 0 uses a key with only the category, "<c>_none".
        if (itemIndex == 0)
        {
            str = string.Format("{0}_none", c);
        }
        else
        {
            str = string.Format("{0}_{1}_{2:D3}_color_{3:D3}",
                s, c, itemIndex, colorIndex);
        }

        return str;
    }

    public string GetPrefabsPath()
    {
        var str = string.Empty;

        var s = CCEnum.Get(scene, 0);

        var c = CCEnum.Get(category, 0);

        str = string.Format("{0}/{1}/models/{0}_{1}_{2:D3}", s, c, itemIndex);

        return str;
    }

    public string GetDefaultPrefabsPath()
    {
        var str = string.Empty;

        var s = CCEnum.Get(scene, 0);
        var c = CCEnum.Get(category, 0);

        // Builds the same path as GetPrefabsPath().
        str = string.Format("{0}/{1}/models/{0}_{1}_{2:D3}", s, c, itemIndex);

        return str;
    }


    public string GetPrefabsPath(int texIndex, int color)
    {
        var str = string.Empty;

        var s = CCEnum.Get(scene, 0);

        var c = CCEnum.Get(category, 0);

        str = string.Format("{0}/{1}/models/{0}_{1}_{2:D3}_color_{3:D3}_{4:D3}",
            s, c, itemIndex, texIndex, color);

        return str;
    }

    public string GetMaterialPath(int matindex)
    {
        string str = string.Empty;

        var s = CCEnum.Get(scene, 0);

        var c = CCEnum.Get(category, 0);

        // Zero or less gives the path without a material number. A positive index puts the color
        // before the material number: item 5, color 1, matindex 2 ends in
        // "_005_color_001_mat_002".
        if (matindex <= 0)
        {
            str = string.Format("{0}/{1}/mats/{0}_{1}_{2:D3}_color_{3:D3}",
            s, c, itemIndex, colorIndex);
        }
        else
        {
            str = string.Format("{0}/{1}/mats/{0}_{1}_{2:D3}_color_{4:D3}_mat_{3:D3}",
            s, c, itemIndex, matindex, colorIndex);
        }

        return str;
    }

    public static bool operator ==(CCDressItemData left, CCDressItemData right)
    {
        // Equal only when all four fields match.
        if (left.scene == right.scene &&
       left.category == right.category &&
       left.colorIndex == right.colorIndex &&
       left.itemIndex == right.itemIndex)
            return true;
        else
            return false;
    }

    public static bool operator !=(CCDressItemData left, CCDressItemData right)
    {
        return !(left == right);
    }
}
