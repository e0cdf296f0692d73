namespace Downloader.Internal
{
    /// <summary>
    /// Start-up hook of the download helpers; nothing needs preparing here.
    /// </summary>
    internal static class SharedInitializer
    {
        internal static void Initialize()
        {
        }
    }
}
