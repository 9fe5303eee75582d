/// <summary>
/// Emotion icon shown beside a talk line (TalkGuideItem, TalkIconControl); Null shows none.
/// </summary>
public enum TalkIcon
{
    Null = 0,

    Heart,

    Happy,

    Sad,

    HeartTwo,

    Like
}
