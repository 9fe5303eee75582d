// Stand-in for the publisher framework's lifecycle signals (the framework is not available here).
using strange.extensions.signal.impl;

/// <summary>The context has started.</summary>
public class StartSignal : Signal
{
}

/// <summary>The context is going away.</summary>
public class OnDestroySignal : Signal
{
}

/// <summary>The app's first scene has loaded.</summary>
public class FirstSceneLoadedSignal : Signal
{
}

/// <summary>Show the UI splash screen.</summary>
public class ShowUISplashScreenSignal : Signal
{
}

/// <summary>Hide the UI splash screen.</summary>
public class HideUISplashScreenSignal : Signal
{
}

/// <summary>Show (true) or hide (false) the more-apps button.</summary>
public class ShowOrHideMoreAppsSignal : Signal<bool>
{
}
