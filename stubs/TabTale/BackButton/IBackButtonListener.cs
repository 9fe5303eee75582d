// Stand-in for the publisher framework's IBackButtonListener (the framework is not available here).
namespace TabTale
{
    /// <summary>
    /// Something that takes back-button presses while it is subscribed to the back-button service.
    /// HandleBackButtonPress returns true when it handled the press.
    /// </summary>
    public interface IBackButtonListener
    {
        bool HandleBackButtonPress();
    }
}
