/// <summary>
/// Items that a scene's checklist and the item lock rules track (GameDragItemBase, CCItemButton,
/// SceneProcessData). No item is declared in this build, so nothing is tracked or tied to a product.
/// </summary>
public enum GameItemID
{
}
