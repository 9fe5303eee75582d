/// <summary>
/// Identifies a CCButton; scenes and popups switch on it in their click handlers. None (0) is the
/// value of a button that no handler reacts to.
/// </summary>
public enum GameButtonID
{
    None = 0,

    //Scene
    Scene_Back,

    Scene_Next,

    GoStore,

    ItemStore,

    FaceMorph,

    Morph_Name,

    Photo_Photoshot,

    //Popup
    Popup_Close,

    Popup_Sure,

    Popup_False,

    //Store
    Store_Btn,

    Store_Gostore,

    Store_Ministore,

    Store_Restore,

    Store_Reset,

    Store_God,

    Store_test_party,

    //Age gate
    AgeArrowUp,

    AgeArrowDown,

    AgeGateOK,

    //Cover shoot
    CS_Result_OK,

    CS_Result_Close,

    CS_Result_Save,

    //Map
    Map_Rank,

    Map_Video,

    Rank_Video,

    Rank_Morph_Enter,

    Close_VideoPopup,

    //Party
    Party_PlayDance,

    Party_PauseDance,

    Party_BackToDesignStage,

    Party_ShowVideo
}
