// Stand-in for plugins' namespaces that the game imports (`using`) but uses nothing from; a namespace is only
// visible to `using` when it holds a public type, so each holds one empty marker.
namespace TouchScript
{
    public static class NamespaceMarker
    {
    }
}

namespace TouchScript.Gestures
{
    public static class NamespaceMarker
    {
    }
}

namespace TouchScript.Hit
{
    public static class NamespaceMarker
    {
    }
}

namespace UMM
{
    public static class NamespaceMarker
    {
    }
}

namespace Stores
{
    public static class NamespaceMarker
    {
    }
}

namespace PurchaseManager
{
    public static class NamespaceMarker
    {
    }
}

namespace CombineCharacter
{
    public static class NamespaceMarker
    {
    }
}

namespace CCGame
{
    public static class NamespaceMarker
    {
    }
}
