namespace YouTube2iPod.Properties
{
    // The top-level Main.cs imports this namespace; nothing in it is called.
    internal static class NamespaceMarker
    {
    }
}

namespace YouTube2iPod.EmbeddedHandlers
{
    // The top-level Main.cs imports this namespace; nothing in it is called.
    internal static class NamespaceMarker
    {
    }
}
