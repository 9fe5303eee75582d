/// <summary>
/// Direction a drag takes once it has moved far enough to tell: along the list's scroll axis the
/// drag scrolls, across it the item is lifted out of the list. None means not decided yet.
/// </summary>
public enum DragMoveType
{
    None,
    Horizontal,
    Vertical,
}
