/// <summary>
/// Kind of a phone message thread (PhoneMsgContent). No kind is declared in this build.
/// </summary>
public enum PhoneMsgType
{
}
