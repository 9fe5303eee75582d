/// <summary>
/// Side of the screen a talk bubble comes from.
/// </summary>
public enum TalkDirection
{
    Left = 0,

    Right
}
