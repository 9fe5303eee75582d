/// <summary>
/// The game's scenes. GameSceneIDExtensions maps them to scene and analytics names, and
/// GetSceneID("null") returns the first unmapped member, so None (0) stays first. LogoBack is the
/// place before the first scene: the game starts on CoverPage coming from LogoBack, and going back
/// to LogoBack leaves the game.
/// </summary>
public enum GameSceneID
{
    None = 0,

    LogoBack,

    CoverPage,

    Map,

    Dress,

    Dress_Girl,

    Dress_Boy,

    Dress_Designer,

    Dress_Leisure_A,

    Dress_Leisure_B,

    Dress_Nightclub,

    Dress_Sports,

    Dress_Summer,

    MakeUp,

    FaceMorph,

    HairSalon,

    NailSalon,

    Spa,

    CoverShoot,

    PartyEntrance,

    Party,

    MyWeddingAlbum,

    PersonalShopper,

    Clinic,

    Singroom,

    HomePlay,

    Feed
}
