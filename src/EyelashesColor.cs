/// <summary>
/// Colour indexes for FaceMorphControl.ChangeColor, which reverses them (7 - index) into its table
/// of six shades; Black picks the darkest shade, table entry 1.
/// </summary>
public static class EyelashesColor
{
    public const int Black = 6;
}
