// Stand-in for the publisher framework's IModalMaskType (the framework is not available here).
namespace TabTale
{
    /// <summary>Whether a popup darkens what lies behind it with the modals canvas' mask.</summary>
    public enum IModalMaskType
    {
        Masked,
        NonMasked
    }
}
