/// <summary>
/// The three cover shots of the cover shoot, in shooting order: the first is selected when the
/// scene opens and each shot moves on to the next.
/// </summary>
public enum CoverPhotoID
{
    CS_Cover_01 = 0,

    CS_Cover_02 = 1,

    CS_Cover_03 = 2
}
