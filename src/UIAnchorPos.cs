/// <summary>
/// Where CocoUIAnchor anchors its UI; Middle is the only anchor the game uses.
/// </summary>
public enum UIAnchorPos
{
    Middle = 0
}
