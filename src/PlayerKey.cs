/*
 * Central table of string keys the game uses for saved data, prefabs, popups, particles,
 * animators, clip names, store panels and shaders. Every member except Store_MainStore and
 * Store_MiniStore is a const string, which the compiler inlines wherever it is referenced. Those
 * two are properties that choose a panel name from GameData.Instance.CurGpType each time they are
 * read. Several constants share a value under different names, and some names differ from their
 * values, so search by both when renaming or tracing a key.
 */
using UnityEngine;
using System.Collections;
using TabTale.Zenmenia;

/// <summary>
/// Has no instance members, so all use goes through the type name.
/// </summary>
public class PlayerKey
{
    public const string HomeData_Gift = "HomeData_Gift";
    public const string HomeData_Button = "HomeData_Button";
    public const string HomeData_Scene = "HomeData_Scene";
    public const string GameItem_Count = "GameItem_Count";
    public const string HomeData_Character = "HomeData_Character";

    /// <summary>
    /// The names say Persent while the values say Present; code uses the names, but any data keyed
    /// by these strings carries the Present spelling.
    /// </summary>
    public const string DailyPersentTime = "DailyPresentTime";
    public const string DailyPersentShowed = "DailyPresentShowed";
    public const string FirstEnterGameProcess = "FirstEnterGameProcess";

    public const string ProcessDailyCard = "ProcessDailyCard";
    public const string MainSceneFinisehdCount = "MainSceneFinisehdCount";
    //Home Guide data
    public const string FirstGuide_Map_Intro = "firstguide_map_intro";
    /// <summary>
    /// Home guide keys. Most values are lowercase forms of the names, but
    /// FirstGuide_PartyEntrance's value adds map, and FirstGuide_Map_Story_001_End keeps its mixed
    /// case.
    /// </summary>
    public const string FirstGuide_Map_Dressup = "firstguide_map_dressup";
    public const string FirstGuide_Map_Party = "firstguide_map_party";
    public const string FirstGuide_Map_Nail = "firstguide_map_nail";
    public const string FirstGuide_Map_Face = "firstguide_map_face";
    public const string FirstGuide_PartyEntrance = "firstguide_map_party_entrance";
    public const string FirstGuide_Map_Story_001_End = "FirstGuide_Map_Story_001_End";

    /// <summary>
    /// Despite the FirstGuide prefix on these names, their values begin with guide_map_story.
    /// </summary>
    public const string FirstGuide_Map_Story_002 = "guide_map_story_002";
    public const string FirstGuide_Map_Story_003 = "guide_map_story_003";
    public const string FirstGuide_Map_Story_004 = "guide_map_story_004";
    public const string FirstGuide_Map_Story_005 = "guide_map_story_005";
    public const string FirstGuide_Map_Story_006 = "guide_map_story_006";

    public const string First_Guide_Step_003 = "first_guide_step_003";
    public const string First_Guide_Step_004 = "first_guide_step_004";

    /// <summary>
    /// Name and value both use the spelling Fisrt, and DesginStage below is spelled the same way in
    /// both.
    /// </summary>
    public const string Fisrt_Guide_DanceMove = "fisrt_guide_danceMove";
    public const string First_Guide_DesginStage = "first_guide_desginStage";

    public const string First_Guide_Facemorph_Name = "first_guide_facemorph_name";

    //Particle
    public const string Coco_SkinnedMesh_Effect = "Coco_SkinnedMesh_Effect";
    /// <summary>
    /// The value orders its parts as Effect_Effect_Layer, unlike the name, so search by value when
    /// tracing its use.
    /// </summary>
    public const string Coco_SkinnedMesh_Effect_Layer_Effect = "Coco_SkinnedMesh_Effect_Effect_Layer";

    /// <summary>
    /// The value particle_getfree shares no word with its name.
    /// </summary>
    public const string Coco_Button_Effect = "particle_getfree";

    //Face
    public const string CharacterName = "character_name";
    public const string CharacterFans = "character_fans";

    //Home
    public const string Home_Button_Item = "Home_Button_Item";
    /// <summary>
    /// These home button values equal their names, unlike the lowercase home_gift_effect below.
    /// </summary>
    public const string Home_Button_Bg = "Home_Button_Bg";
    public const string Home_Button_Gift = "Home_Button_Gift";
    public const string Home_Button_Character = "Home_Button_Character";

    public const string Home_Gift_Effect = "home_gift_effect";
    //GiftCard
    public const string Home_GiftRoot_Tag = "Canvas_Gift";
    /// <summary>
    /// Home_GiftRoot_Tag just above holds Canvas_Gift, which reverses the word order of its name.
    /// </summary>
    public const string Home_Gift_Guide = "Home_Gift_Guide";

    //ProcessBar
    public const string ProcessBar_Score = "JumpScore";
    /// <summary>
    /// ProcessBar_Score holds JumpScore, and this key holds FinishStarProfab; neither value matches
    /// its name.
    /// </summary>
    public const string ProcessBar_SceneStar = "FinishStarProfab";
    //Common
    public const string Common_Prompt_Popup = "Prompt_Popup";
    public const string Common_Scene_Gift = "scene_gift_canvas";

    public const string Common_Gold_Ctrl = "Gold_Bag_Canvas";
    public const string Common_Gold_Prefab = "Gold_Prefab";
    public const string Common_Fly_Text = "FlyNumber";
    public const string Common_Unenough_Gold = "unenough_gold";

    //Prefab
    public const string Player_Prefabs = "player_prefabs";
    /// <summary>
    /// Player_Prefabs above is what GetPrefabsName returns for ids without a case, and this value
    /// is what it returns for Flowergirl; the other character prefab names are literals in that
    /// method.
    /// </summary>
    public const string FlowerGirl_Prefabs = "flowergirl_prefabs";
    //Dress
    public const string Dress_Category = "dress_category";
    public const string Dress_Item = "dress_item";
    public const string Dress_Save = "dress_save";
    public const string Dress_ButtonState = "dress_button_state";
    public const string Dress_ButtonState_NoMat = "dress_button_state_nomat";
    public const string Wedding_Button_State = "wedding_button_state";
    public const string Dress_Guide_Rotate = "character_rotate_arrow";

    /// <summary>
    /// The groom's dress animator value uses boy, the same word as the boy_prefabs name that
    /// GetPrefabsName gives GameCharacterID.Boy.
    /// </summary>
    public const string Dress_Groom_Animator_Ctrl = "boy_dress_animator";
    
    //Party
    public const string Party_Transport_ButtonState = "transport_button_state";
    public const string Party_EnterLimit = "PartyEnterLimitPopup";
    public const string Party_PhotoShot = "party_photo_shot";
    /// <summary>
    /// These four names start with lowercase party_, and their values do not follow the names.
    /// </summary>
    public const string party_Particle_Bubble = "Particle_bubble_01";
    public const string party_Particle_Caidai = "CongratulationParticleParent";
    public const string party_Particle_Fangk = "particle_suipian_01";
    public const string party_Particle_Star = "particle_xingxing_01";

    public const string Particle_spa_drag_finished = "particle_spa_drag_finished";
    public const string Particle_clinic_drag_finished = "particle_clinic_drag_finished";
    public const string particle_clinic_clip_drag_finished = "particle_clinic_clip_drag_finished";
    public const string Particle_xray_drag_finished = "particle_xray_drag_finished";
    public const string Particle_play_shakehead = "particle_play_shakehead";
    public const string Particle_play_frog = "particle_frog_01";

    //Store
    public const string Store_Name_NoAds = "txt_store_no_ads";

    /// <summary>
    /// These store text values, like Store_Name_NoAds above, all start with txt_.
    /// </summary>
    public const string Store_Name_Ads_Removed =  "txt_store_ads_removed";
    public const string Store_txt_Unlocked = "txt_store_product_unlocked";
    
    /// <summary>
    /// Evaluated on every read, so the result follows GameData.Instance.CurGpType at that moment:
    /// GPType.A gives the AType panel, and any other type gives the plain panel. GameData.Instance
    /// must exist before the first read.
    /// </summary>
    public static string Store_MainStore
    {
        get
        {
            if (GameData.Instance.CurGpType == GPType.A)
            {
                return "Panel_MainStore_AType";
            }else
            {
                return "Panel_MainStore";              
            }           
        }
        
    }
    /// <summary>
    /// Uses the same GPType.A choice as Store_MainStore, for the mini store panel.
    /// </summary>
    public static string Store_MiniStore 
    { 
        get
        {
            if (GameData.Instance.CurGpType == GPType.A)
            {
                return "Panel_MiniStore_AType";
            }else
            {
                return "Panel_MiniStore";
            }
        } 
    }
    /// <summary>
    /// Store_MainStore never returns this name, so code that needs the BType panel must use this
    /// constant directly.
    /// </summary>
    public const string Store_MainStore_BType = "Panel_MainStore_BType";
    public const string Store_SceneLock = "Panel_SceneLock";
    public const string Store_NoInternet = "Store_NoInternet";

    /// <summary>
    /// Same value as Cakedesign_ButtonState_Shape, so both names refer to one ItemButtonState
    /// string.
    /// </summary>
    public const string Store_ButtonState = "ItemButtonState";
    public const string Store_PopupKey = "store";
    
    public const string Sing_Prompt = "SingPrompt";
    public const string DailyGiftCard = "DailyGiftCard";
    public const string RateUsPopup = "RateUsPopup";

    //Map
    public const string Map_Bag = "map_shoppingbag";
    public const string Map_Gift_Box = "MapGiftBox";

    public const string Map_Wedding_Book = "WeddingBookPopup";
    public const string Map_Dance_Transport = "Transport_Select";
    public const string Map_Video = "Map_Video";
    public const string Map_Rank = "RankBackground";
 
    //Data
    
    public const string UB_LuanchTimes = "GameLuanchTimes";
    /// <summary>
    /// UB_LuanchTimes above is stored under GameLuanchTimes, without the UB_ prefix; each time
    /// CCBehavior starts, Init reads it, adds one and writes it back.
    /// </summary>
    public const string UB_MapEntryCount = "UB_MapEntryCount";
    public const string UB_MapFirstEntry = "UB_MapFirstEntry";
    public const string UB_FirstPartyInvitationOpen = "UB_First_Party_Invitation_Open";
    public const string UB_FirstPartyInvitationClick = "UB_First_Party_Invitation_Click";

    public const string UB_FirstParty = "First_Scene_Entry_PartyDesign_Progrssion";
    public const string UB_SecondParty = "First_Scene_Entry_PartyDesign_Progrssion";
    public const string UB_HomePromptGuide = "UB_HomePromptGuide";
    
    /// <summary>
    /// These four keys are used by CCBehavior as record keys. DoneNumber and EntriesCount hold
    /// counters, and the two GuideResult keys hold booleans set once by SetFirstGuideFinished and
    /// SetEditGuideFinished. Changing a value would leave progress saved under the old string
    /// unread.
    /// </summary>
    public const string UB_DoneNumber = "UB_DoneNumber";
    public const string UB_EntriesCount = "UB_EntriesCount";
    public const string UB_FirstGuideResult = "UB_FirstGuideResult";
    public const string UB_Edit_FirstGuideResult = "UB_Edit_FirstGuideResult";
    //Shader
    public const string Shader_Half = "CUSTOM/Toon/Transparent (Queue Deferred)/HSVDiscolor";
    /// <summary>
    /// Shader_Half above and this constant hold full slash-separated shader paths, unlike the plain
    /// names elsewhere in this class.
    /// </summary>
    public const string Shader_Cutout = "CUSTOM/Toon/Transparent_Cutout";

    //Personal Shopper
    public const string Personal_Bag = "shoppingbag";
    /// <summary>
    /// Personal shopper keys. Personal_Bag's value, shoppingbag, also appears inside Map_Bag's
    /// value, map_shoppingbag, but the two strings differ.
    /// </summary>
    public const string Personal_LockTime = "Personal_LockTime";
    public const string Personal_LockTime_Showed = "Personal_LockTime_Showed";
    public const string Personal_Select_Image = "personalshopper_select";
    public const string Personal_First_ShowWin = "personalshopper_firstShowWin";
    /// <summary>
    /// Same value as Contest_Character_SelecteEffect, so both names point at Contest_Particle_Star.
    /// </summary>
    public const string Personal_Character_SelecteEffect = "Contest_Particle_Star";

    public const string Personal_Glass_Effect = "Personal_Glass_Particle";
    public const string Personal_Headset_Effect = "Personal_Headset_Particle";
    public const string Personal_Bag_Effect = "Personal_Bag_Particle";
    public const string Personal_Dog_Effect = "Personal_Dog_Particle";
    public const string Personal_Wing_Effect = "Personal_Wing_Particle";

    /// <summary>
    /// Guide values are short lowercase words, such as standby, pose and happy; the constant names
    /// add context that the values lack.
    /// </summary>
    public const string Guide_Standby = "standby";

    public const string Guide_Standby_Right = "standby_right";

    public const string Guide_Pose = "pose";

    public const string Guide_Sendbag = "sendbag";

    public const string Guide_Move_Leave = "leave";

    public const string Guide_DressEnd_Happy = "happy";

    public const string Guide_StandBy_Pose = "standby_pose";

    public const string Guide_StandBy_Pose_Right = "standby_pose_right";

    public const string Guide_Unlike = "unlike";

    public const string Guide_Move_Back = "back";

    public const string Personal_Prop01_Wing = "prop_wing";
    /// <summary>
    /// Personal_Prop04_Pose01 maps to prop_04_idle, so the value says idle where the name says
    /// pose.
    /// </summary>
    public const string Personal_Prop04_Pose01 = "prop_04_idle";
    public const string Personal_Prop04_Walk = "prop_04_walk";



    public const string Personal_DressBtn_State = "personal_dress_state";
    public const string Personal_Prop_State = "personal_prop_state";

    //Make up
    public const string MakeUp_Category = "makeup_category";
    public const string MakeUp_Item = "makeup_item";

    /// <summary>
    /// Same value as Spa_Animator, so makeup and spa share one animator key.
    /// </summary>
    public const string MakeUp_Animator = "bride_makeup_animator";

    //Cover Shoot
    public const string Cover_PhotoStart = "cover_start";
    public const string Cover_PhotoResult = "cover_result";

    //Contest
    public const string Contest_Restart = "Contest_Restart";
    public const string Contest_Restart_Fail = "Contest_Restart_Fail";
    public const string Contest_SelectItem = "Contest_SelectItem";
    public const string Contest_LockTime = "Contest_LockTime";
    public const string Contest_Rose = "contest_rose";
    /// <summary>
    /// Repeats Personal_Character_SelecteEffect's value.
    /// </summary>
    public const string Contest_Character_SelecteEffect = "Contest_Particle_Star";

    public const string Contest_Effect_Walk = "Contest_Walk";

    public const string Contest_Bar_Effect = "Contest_Bar_effect";

    public const string Contest_Catwalk_Button_One = "Catwalk_Button_One";

    public const string Contest_Catwalk_Button_Double = "Catwalk_Button_Double";

    /// <summary>
    /// The value says Photo where the name says Camera.
    /// </summary>
    public const string Contest_Catwalk_Button_Camera = "Catwalk_Button_Photo";

    public const string Contest_Scene_Popup = "Contest_Scene_Popup";

    public const string Contest_Catshow_Guide_Pop = "Catwalk_Guide_Pop";
    public const string Contest_Catshow_Guide = "Catwalk_Guide";
    public const string Contest_Catshow_Guide_Touch = "Catwalk_Guide_Touch";

    //Album
    public const string Cover_Left_Bag = "map_shoppingbag_left";
    /// <summary>
    /// Cover_Left_Bag above and this key extend Map_Bag's value with _left and _right.
    /// </summary>
    public const string Cover_Right_Bag = "map_shoppingbag_right";

    //Cake Design
    public const string Cakedesign_Button_Item = "cakedesign_button_item";
    public const string Cakedesign_Button_Shape = "cakedesign_button_shape";
    public const string Cakedesign_Button_Frosting = "cakedesign_button_frosting";
    public const string Cakedesign_Button_Patten = "cakedesign_button_patten";
    public const string Cakedesign_Button_Topper = "cakedesign_button_topper";
    public const string Cakedesign_Button_Decoration = "cakedesign_button_decoration";
    public const string Cakedesign_Button_Ribbon = "cakedesign_button_ribbon";
    public const string Cakedesign_Bar_Effect = "Bar_Open_Effect";
    /// <summary>
    /// Repeats Store_ButtonState's value, ItemButtonState.
    /// </summary>
    public const string Cakedesign_ButtonState_Shape = "ItemButtonState";

    //cakeshot
    public const string Cakedesign_Shot = "Cake_Shot";
    //gowndesign 
    public const string GownDesign_Category = "gowndesign_category";
    public const string GownDesign_Item = "gowndesign_item";
    public const string GownDesign_Fabric = "gowndesign_fabric";
    public const string Girl_Dress_animator = "girl_dress_animator";
    public const string GownDesgin_Corsage = "gowndesign_corsage";

    //WeddingDress
    public const string Dress_PlayerDesignItem = "dress_playerdesignitem";
    public const string Dress_GotoDesignButton = "dress_gotodesignbutton";

    //Wedding
    public const string Venue_Item_Perfab = "VenueItemButton";
    public const string Pet_Dress_Item_Perfab = "pet_dress_item";
    //Flower Girl
    public const string FlowerGirl_Animator_Ctrl = "wedding_flowergirl_animator";

    //Bride animator
    public const string Wedding_Bride_Animator_Ctrl_001 = "Wedding_Princess";
    public const string Wedding_Bride_Animator_Ctrl_002 = "wedding_bride_002_animator";
    //Bride Anim Name
    public const string Wedding_Bride_Anim_WearRing = "wedding_camera014_01daijiezhi";
    /// <summary>
    /// Several bride clip values equal the groom's below, such as wedding_dance, kiss and the ring
    /// clip, so one string serves both characters.
    /// </summary>
    public const string Wedding_Bride_Anim_Dance = "wedding_dance";
    /// <summary>
    /// wedding_camera02 is also the value of Wedding_GlowerGirl_Camera02.
    /// </summary>
    public const string Wedding_Bride_Anim_camera02 = "wedding_camera02";
    public const string Wedding_Bride_Anim_camera04 = "wedding_camera04";
    /// <summary>
    /// wedding_camera05 recurs as a groom key and a MuShi key.
    /// </summary>
    public const string Wedding_Bride_Anim_camera05 = "wedding_camera05";
    //cake
    public const string Wedding_Bride_Anim_CutCake = "wedding_cutthecake";
    public const string Wedding_Bride_Anim_GoToCake = "wedding_gotocake";
    public const string Wedding_Bride_Anim_EatCake = "wedding_eatcake";

    public const string Wedding_Bride_Anim_Kiss = "kiss";
    public const string Wedding_Bride_Anim_Hug = "yongbao";

    /// <summary>
    /// taojiezhi is shared with the groom's and MuShi's TaoJieZhi keys; only the groom has _001 and
    /// _002 variants.
    /// </summary>
    public const string Wedding_Bride_Anim_TaoJieZhi = "taojiezhi";

    //Groom animator
    public const string Wedding_Groom_Animator_Ctrl_001 = "Wedding_Prince";
    public const string Wedding_Groom_Animator_Ctrl_002 = "wedding_groom_002_animator";
    //Groom Anim Name
    public const string Wedding_Groom_Anim_WearRing = "wedding_camera014_01daijiezhi";
    /// <summary>
    /// The groom's clip values match the bride's constants with the same role.
    /// </summary>
    public const string Wedding_Groom_Anim_Dance = "wedding_dance";

    public const string Wedding_Groom_Anim_camera01 = "wedding_camera01";
    public const string Wedding_Groom_Anim_camera05 = "wedding_camera05";
    //Cake
    public const string Wedding_Groom_Anim_CutCake = "wedding_cutthecake";
    public const string Wedding_Groom_Anim_GoToCake = "wedding_gotocake";
    public const string Wedding_Groom_Anim_EatCake = "wedding_eatcake";

    public const string Wedding_Groom_Anim_Kiss = "kiss";
    public const string Wedding_Groom_Anim_Hug = "yongbao";

    public const string Wedding_Groom_Anim_TaoJieZhi = "taojiezhi";
    public const string Wedding_Groom_Anim_TaoJieZhi_001 = "taojiezhi_001";
    public const string Wedding_Groom_Anim_TaoJieZhi_002 = "taojiezhi_002";

    //flower Girl
    public const string Wedding_Camera_Girl = "camera_flowergirl";
    /// <summary>
    /// These flower girl clip values reuse wedding_camera02 and wedding_camera03; only
    /// Wedding_Camera_Girl above is specific to her.
    /// </summary>
    public const string Wedding_GlowerGirl_Camera02 = "wedding_camera02";
    public const string Wedding_GlowerGirl_Camera03 = "wedding_camera03";

    //MuShi
    public const string Wedding_MuShi_Init = "wedding_init";
    public const string Wedding_MuShi_TaoJieZhi = "taojiezhi";
    public const string Wedding_MuShi_camera05 = "wedding_camera05";

    //WeddingAlbum
    public const string Wedding_Tools_EatCake = "cake/crown_12";
    /// <summary>
    /// Both values carry a cake/ folder part before the name, like the particle/ prefix on the nail
    /// salon keys.
    /// </summary>
    public const string Wedding_Tools_CutCake = "cake/crown_11";


    //Cover Shoot Animator ctrl
    public const string Animator_CoverShoot = "covershoot_animator";


    //Spa
    public const string Spa_Category = "spa_category";

    /// <summary>
    /// Same value as MakeUp_Animator.
    /// </summary>
    public const string Spa_Animator = "bride_makeup_animator";
    public const string Spa_Particle_Face = "particle_spa_face";

    //Hairsalon
    public const string Hairsalon_Animator_Ctrl = "wedding_hairsalon_animator";


    public const string HairSalon_findBug = "HairSalonFindBug";


    /// <summary>
    /// The particle/ folder prefix sets these two keys apart from the bare particle names
    /// elsewhere.
    /// </summary>
    public const string Nailsalon_Particle_001 = "particle/Particle_nail_star_001";
    public const string Nailsalon_Particle_002 = "particle/Particle_nail_star_002";

    public const string Morph_Name = "FaceMorphNamePop";

    //AgeGate
    public const string AgeGatePopupKey = "AgeGatePopupShowed";
    /// <summary>
    /// AgeGatePopupKey above holds AgeGatePopupShowed, while this key holds GameAgeKey.
    /// </summary>
    public const string AgeGateAgeKey = "GameAgeKey";
    public const string GameAgeGatePopup = "GameAgeGatePopup";

    /// <summary>
    /// The store panel properties read the type from GameData.Instance.CurGpType rather than
    /// through this key.
    /// </summary>
    public const string GP_Type = "gp_type";
}
