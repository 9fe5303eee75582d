// Replacement for the publisher framework's AppModalHandle (the framework is not available here).
using TabTale;

/// <summary>
/// A request for a popup: the name of its prefab under Resources, and its mask (masked unless
/// told otherwise).
/// </summary>
public class AppModalHandle
{
    internal readonly string m_Name;
    internal readonly IModalMaskType m_MaskType;

    public AppModalHandle(string name)
        : this(name, IModalMaskType.Masked)
    {
    }

    public AppModalHandle(string name, IModalMaskType maskType)
    {
        m_Name = name;
        m_MaskType = maskType;
    }
}
