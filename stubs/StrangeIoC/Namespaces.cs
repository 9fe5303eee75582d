// StrangeIoC's namespaces that the game imports but uses nothing from: each holds one marker type so that the imports resolve.
namespace strange.extensions.pool.api
{
    public static class NamespaceMarker { }
}

namespace strange.extensions.pool.impl
{
    public static class NamespaceMarker { }
}

namespace strange.extensions.promise.api
{
    public static class NamespaceMarker { }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public static class NamespaceMarker { }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public static class NamespaceMarker { }
}
