/// <summary>
/// Per-injection asset data holder. GameContext binds it for injection (a new one each time), and
/// nothing in the game reads a member of it yet, so it carries no data of its own.
/// </summary>
public class CocoAssetData
{
}
