/// <summary>
/// Nail salon categories, in the order of the category bar.
/// </summary>
public enum NailCategory
{
    Shape = 0,

    Polish = 1,

    Pattern = 2,

    Ring = 3,

    Accessory = 4
}
