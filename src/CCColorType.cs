/// <summary>
/// Colour swatch kind of a dress colour button (DressColorButton.SetSprite). No kind is declared
/// in this build.
/// </summary>
public enum CCColorType
{
}
