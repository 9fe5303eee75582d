/// <summary>
/// How an item button is unlocked, which decides the stars it drops (SceneItemData). Null is an
/// object SceneItemData does not know.
/// </summary>
public enum ButtonDropStarType
{
    Null = 0,

    Free,

    Rv,

    Iap
}
