/// <summary>
/// Where a face painting goes.
/// </summary>
public enum MakeupPatingType
{
    Face,
    Forehead,
}
