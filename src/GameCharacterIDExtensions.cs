/*
 * Maps each character id to the strings and flags other code looks up: a prefab name, a localized
 * display name, a body name, and whether morphing is enabled.
 */
using TabTale.Zenmenia;
public  static class GameCharacterIDExtensions
{
   

    /// <summary>
    /// Ids without a case get PlayerKey.Player_Prefabs.
    /// </summary>
    public static string GetPrefabsName(this GameCharacterID ID)
    {
        switch (ID)
        {
            case GameCharacterID.Girl:return "girl_prefabs";

            case GameCharacterID.Boy: return "boy_prefabs";
            case GameCharacterID.Flowergirl: return PlayerKey.FlowerGirl_Prefabs;
            
            case GameCharacterID.Pet: return "pet_prefabs";
            case GameCharacterID.Puppy: return "puppy_prefabs";
            case GameCharacterID.Kitty: return "kitty_prefabs";
            case GameCharacterID.Bunny: return "bunny_prefabs";
            default: return PlayerKey.Player_Prefabs;
        }
    }

    public static string GetCharterName(this GameCharacterID ID)
    {
       
            // The int value of the Name localization flag selects which text CCEnum.Get returns
            // for this id.
            return  CCEnum.Get(ID, (int)LocalizationFlagType.Name);
      
    }

    /// <summary>
    /// Only Girl has a body name; every other id returns an empty string, which callers must treat
    /// as having no body.
    /// </summary>
    public static string GetBodyName(this GameCharacterID ID)
    {
        switch (ID)
        {
            case GameCharacterID.Girl:
                return "girl_body";
           

            default:
                return string.Empty;
            
        }
    }

    /// <summary>
    /// True only for Girl, the same single id that GetBodyName gives a body name.
    /// </summary>
    public static bool GetMorphEnable(this GameCharacterID ID)
    {
        if (ID == GameCharacterID.Girl)
            return true;
        else
            return false;
    }
}
