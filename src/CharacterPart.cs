/// <summary>
/// Part of a character hit by a touch (CCCharacterTouch), which picks the touch reaction. Non and
/// None are the same value: no part was hit.
/// </summary>
public enum CharacterPart
{
    None = 0,

    Non = None,

    Head,

    Body,

    Left_Foot,

    Right_Foot
}
