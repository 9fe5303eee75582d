// Stand-in for the publisher framework's SoundLayer (the framework is not available here).
namespace TabTale
{
    /// <summary>The sound manager's layers: effects and voices on Main, the background track on Music.</summary>
    public enum SoundLayer
    {
        Main,
        Music
    }
}
