// Stand-in for the publisher framework's IModalityManager (the framework is not available here).

/// <summary>Opens popups and tells whether one is open.</summary>
public interface IModalityManager
{
    /// <summary>
    /// Opens the popup the handle names. With onTop false it waits until no popup is open; with
    /// closeOthers true the popups already open are closed first.
    /// </summary>
    void Add(AppModalHandle handle, bool onTop, bool closeOthers);

    bool IsModalPresent { get; }
}
