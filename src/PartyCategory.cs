/// <summary>
/// Party item categories. The first five dress the stage (PartyLyoutControl), the last four are
/// the effects fired while dancing (PartyEffectControl). The values are stored in recorded videos
/// ("tick,category,index"), so they must not change.
/// </summary>
public enum PartyCategory
{
    Bg = 0,

    Floor = 1,

    Audio = 2,

    Light = 3,

    Music = 4,

    BodyEffect = 5,

    SceneEffect = 6,

    SceneLight = 7,

    Interactive = 8
}
