/// <summary>
/// Slot a dress item is worn in. None (0) is the default of an empty CCDressItemData. Saved by
/// name in the dress records, so members must not be renamed.
/// </summary>
public enum DressCategory
{
    None = 0,

    Dress = 1,

    Top = 2,

    Bottom = 3,

    Shoes = 4,

    /// <summary>
    /// The accessory tab; its items are Earrings and Necklace (see IsAcessory).
    /// </summary>
    Acessory = 5,

    Earrings = 6,

    Necklace = 7,

    Jewelry = 8,

    Crown = 9,

    Veil = 10,

    HeadDress = 11,

    Gloves = 12,

    Bouquets = 13,

    Stocking = 14,

    Swimwear = 15,

    Tattoo = 16,

    HairFront = 17,

    HairBack = 18,

    Sleeve = 19,

    Belt = 20,

    Corsage = 21,

    Hair = 22,

    Body = 23,

    Suit = 24,

    Tie = 25
}
