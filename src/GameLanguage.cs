/// <summary>
/// Device language as the splash logo tells it apart (GameInitLogoView); English (0) is the
/// fallback.
/// </summary>
public enum GameLanguage
{
    English = 0,

    ChineseSimplified,

    ChineseTraditional,

    Japanese,

    Korean,

    Russia
}
