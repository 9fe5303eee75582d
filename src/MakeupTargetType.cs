/// <summary>
/// The face part a makeup layer belongs to.
/// </summary>
public enum MakeupTargetType
{
    Eyelid,
    Eyelash,
    Lip,
    Cheek,
}
