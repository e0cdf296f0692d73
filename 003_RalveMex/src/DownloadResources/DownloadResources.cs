namespace DownloadResources
{
    // The B-line window (Main.FormLayout.cs) imports this namespace; nothing in it is called.
    internal static class NamespaceMarker
    {
    }
}
