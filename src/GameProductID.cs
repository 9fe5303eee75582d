/// <summary>
/// The store's products. StoreData maps each to its inventory key; the _a products pair with the
/// base ones (one product in the default version) and the _b ones are the non-default version's
/// full version and no-ads. None (0) marks something that no purchase unlocks.
/// </summary>
public enum GameProductID
{
    None = 0,

    FullVersion,

    HairSalon,

    CoverShoot,

    DanceMoves,

    DanceTime,

    UltimateDance,

    Spa,

    AllItems,

    NoAds,

    WeddingCeremony,

    FullVersion_a,

    HairSalon_a,

    CoverShoot_a,

    DanceMoves_a,

    DanceTime_a,

    UltimateDance_a,

    Spa_a,

    AllItems_a,

    NoAds_a,

    FullVersion_b,

    NoAds_b
}
