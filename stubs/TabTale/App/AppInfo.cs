// Stand-in for the publisher framework's app-info service (the native bundle information is not available here).

/// <summary>The installed app: its version and store id.</summary>
public interface IAppInfo
{
    string BundleVersion { get; }

    string ApplicationId { get; }
}

/// <summary>The app's bundle information, fixed here (no native bundle to read it from).</summary>
public class AppInfo : IAppInfo
{
    public string BundleVersion
    {
        get { return "1.0.0"; }
    }

    public string ApplicationId
    {
        get { return "com.example.game"; }
    }
}
