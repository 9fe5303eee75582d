/// <summary>
/// The A/B test group (GameData.CurGpType). Default (0) until a group is recorded or the remote
/// configuration names "A" or "B"; B is the non-default version.
/// </summary>
public enum GPType
{
    Default = 0,

    A,

    B
}
