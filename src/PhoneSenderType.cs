/// <summary>
/// Who sent a phone message line (PhoneContentItem). No sender is declared in this build.
/// </summary>
public enum PhoneSenderType
{
}
