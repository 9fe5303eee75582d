/// <summary>
/// The face areas the makeup remover clears.
/// </summary>
public enum MakeupClearTag
{
    Eye,
    Mouth,
    Cheek,
    Face,
}
