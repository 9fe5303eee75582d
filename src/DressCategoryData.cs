/*
 * Extension methods map each dress category and dress type to what the dress screens need:
 * resource names, colour counts, rates, item grid layouts, lock flags and which categories clash
 * when worn together. Sprite names come from fixed tables per type, and pairs that are not in a
 * table fall back to the text "null". DressGroomAnimationData always hands out the
 * CA_Groom_Dress_Standby animation it read from GameData when it was constructed.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Zenmenia;

public static class DressCategoryTypeExtensions
{
    /// <summary>
    /// Name used in keys and resource paths, the same text as CCEnum.Get (the lower-case member
    /// name), e.g. DressType.Girl gives "girl".
    /// </summary>
    public static string Get(this DressType scene)
    {
        return CCEnum.Get(scene);
    }

    /// <summary>
    /// Name used in keys and resource paths, the same text as CCEnum.Get (the lower-case member
    /// name), e.g. DressCategory.HairBack gives "hairback".
    /// </summary>
    public static string Get(this DressCategory category)
    {
        return CCEnum.Get(category);
    }

    /// <summary>
    /// Body has a single colour; every other category has 4, whatever the scene.
    /// </summary>
    public static int GetColorCount(this DressType scene, DressCategory category)
    {
        if (category == DressCategory.Body)
            return 1;
        return 4;
    }

    /// <summary>
    /// Only Necklace and Earrings count here; the Acessory tab value itself returns false.
    /// </summary>
    public static bool IsAcessory(this DressCategory _type)
    {
        switch (_type)
        {
            case DressCategory.Necklace:
            case DressCategory.Earrings:
                return true;
            default:
                return false;
        }
    }

    //相关联的Category
    //主Category为Dress 附属Category为 Top Bottom
    //当放上其中一个Category的时候 其他附属Category需要清除
    public static List<DressCategory> GetSlotList(this DressCategory _type)
    {
        // The first entry is always _type itself, followed by the categories it clashes with; e.g.
        // Top gives Top, Dress, Swimwear, while a category with no rule, such as Shoes, gives just
        // Shoes.
        List<DressCategory> categoryList = new List<DressCategory>();
        categoryList.Add(_type);
        // Dress clears every garment it covers, including Corsage, Belt and Sleeve; those three
        // have no rule of their own, so each of their lists holds only itself.
        if (_type == DressCategory.Dress)
        {
            categoryList.Add(DressCategory.Top);
            categoryList.Add(DressCategory.Bottom );
            categoryList.Add(DressCategory.Corsage);
            categoryList.Add(DressCategory.Belt  );
            categoryList.Add(DressCategory.Sleeve  );
            categoryList.Add(DressCategory.Swimwear);
        }
        if (_type == DressCategory.Top)
        {
            categoryList.Add(DressCategory.Dress);
            categoryList.Add(DressCategory.Swimwear);
        }
        if (_type == DressCategory.Bottom)
        {
            categoryList.Add(DressCategory.Dress);
            categoryList.Add(DressCategory.Swimwear);
        }
        // Swimwear is the only entry that also pulls in Stocking, and Stocking in turn lists only
        // Swimwear.
        if (_type == DressCategory.Swimwear)
        {
            categoryList.Add(DressCategory.Dress);
            categoryList.Add(DressCategory.Top);
            categoryList.Add(DressCategory.Bottom);
            categoryList.Add(DressCategory.Stocking);
        }
        if(_type == DressCategory.Stocking)
        {
            categoryList.Add(DressCategory.Swimwear);
        }
        return categoryList;    
    }

    public static float GetRate(this DressCategory _type)
    {
        // Necklace and Earrings collapse to Acessory, which has no case below, so they return the
        // initial 0 like every unlisted category; Dress gives 0.08 and the five listed garments
        // give 0.04.
        if (IsAcessory(_type))
            _type = DressCategory.Acessory;
        float rate = 0;
        switch (_type)
        {
            case DressCategory.Dress:
                rate = 0.08f;
                break;
            case DressCategory.Top:
            case DressCategory.Bottom:
            case DressCategory.Shoes:
            case DressCategory.Stocking:
            case DressCategory.Swimwear:
                rate = 0.04f;
                break;
        }
        return rate;
    }

    /// <summary>
    /// Boy and Girl each have a fixed table; any other pair, such as Girl Hair or Boy Dress,
    /// returns the literal text "null" rather than a null reference.
    /// </summary>
    public static string GetSpriteName_Normal(this DressCategory category,DressType _Scenetype)
    {
        if (_Scenetype == DressType.Boy)
        {
            switch (category)
            {
                case DressCategory.Hair:
                    return "bridgeroom_category/hair";
                case DressCategory.Body:
                    return "bridgeroom_category/skin";
                case DressCategory.Suit:
                    return "bridgeroom_category/suit";
                case DressCategory.Tie:
                    return "bridgeroom_category/tie";
                case DressCategory.Shoes:
                    return "bridgeroom_category/shoes";
            }
        }
        if (_Scenetype == DressType.Girl)
        {
            switch (category)
            {
                case DressCategory.Dress:
                    return "bride_category/dress";
                // Girl accessories share one tab sprite under the Acessory value, not one each for
                // Necklace and Earrings.
                case DressCategory.Acessory:
                    return "bride_category/Accessory";
                case DressCategory.Shoes:
                    return "bride_category/shoes";
                case DressCategory.Bottom:
                    return "bride_category/skirts";
                case DressCategory.Top:
                    return "bride_category/top";
            }
        }
        return "null";
    }

    public static string GetSpriteName_Selected(this DressCategory category, DressType _Scenetype)
    {
        if (_Scenetype == DressType.Boy)
        {
            // Boy selected names are spelled out with an "_s" suffix.
            switch (category)
            {
                case DressCategory.Hair:
                    return "bridgeroom_category/hair_s";
                case DressCategory.Body:
                    return "bridgeroom_category/skin_s";
                case DressCategory.Suit:
                    return "bridgeroom_category/suit_s";
                case DressCategory.Tie:
                    return "bridgeroom_category/tie_s";
                case DressCategory.Shoes:
                    return "bridgeroom_category/shoes_s";
            }
        }
        // Girl selected names are the normal name plus "_xz", e.g. Top gives
        // bride_category/top_xz; a Girl category missing from the normal table yields "null_xz".
        if (_Scenetype == DressType.Girl)
        { 
            string normal = GetSpriteName_Normal(category,_Scenetype);
            return normal + "_xz";
        }
        return "null";
    }

    /// <summary>
    /// Item grid layout per category. Padding is zero throughout, so only cell size and spacing
    /// vary, and anything unlisted gets 146 by 188 cells with no spacing.
    /// </summary>
    public static GridInfo GetGridInfo(this DressCategory category, DressType scene)
    {
        GridInfo info = new GridInfo();
        switch (category)
        {
            case DressCategory.Dress:              
            case DressCategory.Bottom:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(130, 180);
                info.spacing = new Vector2(0, 0);
                break;
            case DressCategory.Top:
                info.padding = new RectOffset(0, 0, 0, 0);    
                info.cellSize = new Vector2(135, 150);
                info.spacing = new Vector2(0, 20);
                break;
            case DressCategory.Acessory:
                info.padding = new RectOffset(0, 0, 0, 0); 
                info.cellSize = new Vector2(130, 140);
                info.spacing = new Vector2(0, 0);
                break;
            case DressCategory.Shoes:
                // Shoes is the only category whose layout depends on the scene; for a scene other
                // than Girl or Boy neither branch runs and info is returned as constructed.
                if (scene == DressType.Girl)
                {
                    info.padding = new RectOffset(0, 0, 0, 0);
                    info.cellSize = new Vector2(130, 170);
                    info.spacing = new Vector2(0, 0);
                }
                if (scene == DressType.Boy)
                {
                    info.padding = new RectOffset(0, 0, 0, 0);
                    info.cellSize = new Vector2(135, 150);
                    info.spacing = new Vector2(0, 20);
                }
                break;
            case DressCategory.Suit:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(135, 188);
                info.spacing = new Vector2(0, 20);
                break;
            // Crown, Veil, Jewelry, Gloves and Bouquets share 100-wide cells and 19 horizontal
            // spacing, differing only in cell height and vertical gap.
            case DressCategory.Crown:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 150);
                info.spacing = new Vector2(19, 20);
                break;
            case DressCategory.Veil:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 160);
                info.spacing = new Vector2(19, 15);
                break;
            case DressCategory.Jewelry:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 165);
                info.spacing = new Vector2(19, 20);
                break;
            case DressCategory.Gloves:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 160);
                info.spacing = new Vector2(19, 10);
                break;
            case DressCategory.Bouquets:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 162);
                info.spacing = new Vector2(19, 0);
                break;
            case DressCategory.Hair:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(135, 165);
                info.spacing = new Vector2(0, 0);
                break;
            case DressCategory.Tie:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(135, 180);
                info.spacing = new Vector2(0, 0);
                break;
            case DressCategory.Body:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(135, 180);
                info.spacing = new Vector2(0, 0);
                break;
            default:
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(146, 188);
                info.spacing = new Vector2(0, 0);
                break;
        }
        return info;
    }

    /// <summary>
    /// Only Body returns false, so every other category may be locked.
    /// </summary>
    public static bool GetLockEnable(this DressCategory category)
    {
        GridInfo info = new GridInfo();
        switch (category)
        {
            case DressCategory.Body:
                return false;
        }
        return true;
    }


}

public class DressGroomAnimationData:ISceneAnimationData
{
    private CCAnimationData m_basicData;

    private List<CCAnimationData> m_PoseData;
    int random_count;

    public DressGroomAnimationData()
    {
        Init();
    }

    private void Init()
    {
        GameData gameData = GameData.Instance;
        // Read once at construction, so this instance does not see later changes to the GameData
        // field.
        m_basicData = gameData.CA_Groom_Dress_Standby;
    }

    public CCAnimationData GetNextAnimData() 
    {
        return m_basicData;
    }

    /// <summary>
    /// No part reacts to touch; every part gets null.
    /// </summary>
    public CCAnimationData GetTouchData(CharacterPart part)
    {
        return null;
    }
}
