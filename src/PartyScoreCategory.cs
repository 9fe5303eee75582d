/// <summary>
/// The four party scores, each 0 to 100: the bride's and groom's outfits (from the dress scene),
/// the dance, and the likes won on the red carpet.
/// </summary>
public enum PartyScoreCategory
{
    GirlStyle = 0,

    BoyStyle = 1,

    Dance = 2,

    Like = 3
}
