using UnityEngine;

/// <summary>
/// Layout of an item grid: padding, cell size and spacing, applied to a GridLayoutGroup with
/// SetInfo. A new one holds GridLayoutGroup's own defaults (no padding, 100x100 cells, no spacing).
/// </summary>
public class GridInfo
{
    public RectOffset padding = new RectOffset(0, 0, 0, 0);
    public Vector2 cellSize = new Vector2(100f, 100f);
    public Vector2 spacing = Vector2.zero;
}
