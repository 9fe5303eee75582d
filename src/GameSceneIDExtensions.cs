/*
 * Converts GameSceneID values to text and back. GetSceneName gives each scene's name,
 * GetFlurrySceneName gives a shorter label set, and GetSceneID reverses GetSceneName by trying
 * every enum value. IDs that a mapping does not list return the literal text "null", not a null
 * reference.
 */
using System;

public static class GameSceneIDExtensions
{
    //場景ID與名稱的對應 
    public static string GetSceneName(this GameSceneID ID)
    {
        // Some names differ from the member names, such as Singroom giving "Sing" and MakeUp
        // giving "Makeup". GetSceneID matches against these strings, so an edit here also changes
        // which text resolves back to an ID.
        switch (ID)
        {
            case GameSceneID.CoverPage:
                return "CoverPage";
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.Clinic:
                return "Clinic";
            case GameSceneID.Spa:
                return "Spa";
            case GameSceneID.Singroom:
                return "Sing";
            case GameSceneID.HomePlay:
                return "HomePlay";
            case GameSceneID.Dress:
                return "Dress";
            case GameSceneID.Feed:
                return "Feed";
            case GameSceneID.Party:
                return "Party";
            case GameSceneID.PartyEntrance:
                return "PartyEntrance";
            case GameSceneID.CoverShoot:
                return "CoverShoot";
            case GameSceneID.MakeUp:
                return "Makeup";
            case GameSceneID.HairSalon:
                return "HairSalon";
            case GameSceneID.PersonalShopper:
                return "PersonalShopper";
            case GameSceneID.Dress_Boy:
                return "Dress_Boy";
            case GameSceneID.Dress_Girl:
                return "Dress_Girl";
            case GameSceneID.FaceMorph:
                return "FaceMorph";
            case GameSceneID.NailSalon:
                return "NailSalon";
            // Unlisted members, such as None, fall through to this case.
            default:
                return "null";
        }
    }

    public static string GetFlurrySceneName(this GameSceneID ID) {
        switch (ID) {
            case GameSceneID.Map:
                return "Map";
            case GameSceneID.CoverPage:
                return "Cover";
            case GameSceneID.MakeUp:
                return "MU";
            case GameSceneID.Dress_Girl:
                return "DU";
            case GameSceneID.Dress_Boy:
                return "Boy DU";
            case GameSceneID.Spa:
                return "Spa";
            case GameSceneID.CoverShoot:
                return "Cover Shoot";
            case GameSceneID.HairSalon:
                return "Hair Salon";
            case GameSceneID.FaceMorph:
                return "Face";
            // Party and PartyEntrance share "Prom", so these labels cannot be mapped back to a
            // single ID.
            case GameSceneID.Party:
                return "Prom";
            case GameSceneID.PartyEntrance:
                return "Prom";
            case GameSceneID.NailSalon:
                return "Nail Salon";
            default:
                return "null";
        }
    }

    public static GameSceneID GetSceneID(string sceneName)
    {
        foreach (GameSceneID id in Enum.GetValues(typeof(GameSceneID)))
        {
            // Both sides are lower-cased, so "MAKEUP" and "makeup" both resolve to MakeUp. A null
            // sceneName throws here, and text that matches no entry yields None.
            if (id.GetSceneName().ToLower() == sceneName.ToLower())
            {
                return id;
            }
        }
        return GameSceneID.None;
    }
}
