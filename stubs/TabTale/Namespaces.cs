// The publisher framework's namespaces that the game imports but uses nothing from: each holds one marker type so that the imports resolve.
namespace TabTale.Analytics
{
    public static class NamespaceMarker { }
}

namespace TabTale.Localization
{
    public static class NamespaceMarker { }
}

namespace TabTale.Plugins
{
    public static class NamespaceMarker { }
}

namespace TabTale.Plugins.Ads
{
    public static class NamespaceMarker { }
}

namespace TabTale.Plugins.SKPackBuilderClient
{
    public static class NamespaceMarker { }
}

namespace TabTale.Plugins.StrangeIoC.scripts.fw.mvcs.implementations
{
    public static class NamespaceMarker { }
}

namespace TabTale.Zenmenia.IAP
{
    public static class NamespaceMarker { }
}
