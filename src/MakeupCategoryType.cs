/// <summary>
/// The makeup categories, in the order of the category bar.
/// </summary>
public enum MakeupCategoryType
{
    None,
    Eyeshadow,
    Eyeline,
    Eyelash,
    Lipstick,
    Lipgloss,
    Cheek,
    Painting,
}
