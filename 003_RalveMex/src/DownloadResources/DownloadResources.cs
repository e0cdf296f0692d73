namespace DownloadResources
{
    // The B-line window (Main.16.2.cs) imports this namespace; nothing in it is called.
    internal static class NamespaceMarker
    {
    }
}
