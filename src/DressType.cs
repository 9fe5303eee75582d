/// <summary>
/// Who is being dressed: the bride (Girl), the groom (Boy), the flower girl, or the gown design
/// screen. Saved by name in the dress records, so members must not be renamed.
/// </summary>
public enum DressType
{
    Girl = 0,

    Boy = 1,

    Flowergirl = 2,

    GownDesign = 3
}
