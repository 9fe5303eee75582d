/// <summary>
/// Speaker of a story talk line (TalkItemData); Character_002_02 is a second look of Character_002.
/// </summary>
public enum TalkCharacterID
{
    Character_001 = 0,

    Character_002,

    Character_002_02,

    Character_003,

    Character_004
}
