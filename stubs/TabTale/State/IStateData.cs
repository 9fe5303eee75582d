// Stand-in for the publisher framework's IStateData (a persisted state record; the framework is not available here).

/// <summary>
/// A record that a StateModel keeps in the local store, under the name GetStateName gives.
/// </summary>
public interface IStateData
{
    string GetStateName();

    string ToLogString();

    IStateData Clone();
}
