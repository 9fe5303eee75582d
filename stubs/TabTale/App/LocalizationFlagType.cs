// Stand-in for the publisher framework's LocalizationFlagType (the framework is not available here).

/// <summary>
/// Which text of an enum value to take (CCEnum.Get's flag index): 0 is the value's path, 1 its
/// display name.
/// </summary>
public enum LocalizationFlagType
{
    Name = 1
}
