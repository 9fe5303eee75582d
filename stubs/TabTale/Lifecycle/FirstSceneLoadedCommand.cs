// Stand-in for the publisher framework's first-scene command (the framework is not available here).
using strange.extensions.command.impl;

/// <summary>Runs when the first scene has loaded: reports the start of the app to analytics.</summary>
public class FirstSceneLoadedCommand : Command
{
    [Inject]
    public IAnalyticsService analyticsService { get; set; }

    public override void Execute()
    {
        analyticsService.LogEvent("first_scene_loaded", null);
    }
}
