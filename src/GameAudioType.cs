/// <summary>
/// The game's sound effects. GameAudioData maps each to its clip name; a member it does not list
/// plays nothing. Button_Normal (0) is the default sound of a CCButton.
/// </summary>
public enum GameAudioType
{
    //UI
    Button_Normal = 0,

    Button_Category,

    Button_Item,

    Button_Photo,

    Button_Store,

    Button_StarTouch,

    Button_Complete,

    Button_Open,

    Gift_Open,

    Gift_Star_Drop,

    Gift_Fireworks,

    Gift_Effect,

    Character_Change_Dress,

    //Home
    Home_Model_Click,

    Home_Model_Putdown,

    Home_Gift_Falldown,

    Home_Gift_Click_1,

    Home_Gift_Click_2,

    //Party vote
    Party_Vote_Add,

    Party_Vote_Reduce,

    //Hair Salon
    HairSalon_pao,

    HairSalon_water,

    HairSalon_wind,

    HairSalon_hair,

    HairSalon_findBug1,

    HairSalon_findBug2,

    HairSalon_findBug3,

    HairSalon_findBug4,

    hairSalon_changeType,

    HairSalon_scissors,

    HairSalon_Curler,

    HairSalon_Oil,

    //Contest
    Contest_GoldDown,

    Contest_GoldFlyToTarget,

    //Gown Design
    Gowndesign_Ruler,

    Gowndesign_MeasureFinish,

    Gowndesign_Seal,

    //Spa
    Spa_Cleanser,

    Spa_PimpleSwab,

    Spa_Pimple,

    Spa_NosestripUp,

    Spa_NosestripDown,

    Spa_Steam,

    Spa_Pouch,

    Spa_Concealer,

    Spa_Perfume,

    //Cake Design
    Cakedesign_Frosting,

    Cakedesign_2D,

    Cakedesign_Top,

    Cakedesign_Ribbon,

    //Wedding
    Wedding_Cheer,

    Wedding_Pony,

    Wedding_CountDown,

    //Progress bar
    Progress_Star_Down,

    Progress_Star_End,

    //Score
    Score_FireWork,

    Score_Score,

    //Story
    Story_Move,

    Story_Scale,

    //Nail
    Nail_Remove,

    Nail_Replace
}
