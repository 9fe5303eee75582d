using System;
using System.Collections.Generic;

/// <summary>
/// Text forms of an enum member. Flag 0 is the lower-case name that resource paths and analytics
/// keys are built from (DressType.Girl gives "girl"); flag 1 is the member name as written
/// ("Girl"). Flags past the end give the member name too. The forms are cached per member.
/// </summary>
public static class CCEnum
{
    private const int PathFlag = 0;

    private static readonly Dictionary<Enum, string[]> m_Flags = new Dictionary<Enum, string[]>();

    public static string Get(Enum value)
    {
        return Get(value, PathFlag);
    }

    public static string Get(Enum value, int flag)
    {
        if (value == null)
        {
            return string.Empty;
        }

        string[] flags;
        if (!m_Flags.TryGetValue(value, out flags))
        {
            string name = value.ToString();
            flags = new string[] { name.ToLowerInvariant(), name };
            m_Flags[value] = flags;
        }

        if (flag < 0 || flag >= flags.Length)
        {
            return flags[flags.Length - 1];
        }
        return flags[flag];
    }
}
