/// <summary>
/// The hair salon's steps in their order (cut, shampoo, rinse, dry, curl), then the style categories.
/// </summary>
public enum HairSalonStepType
{
    None,
    CutHair,
    Shampoo,
    Shower,
    Direr,
    Curler,
    HairFront,
    HairBack,
    HairColor,
    HeadDress,
}
