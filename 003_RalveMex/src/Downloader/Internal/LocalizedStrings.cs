namespace Downloader.Internal
{
    /// <summary>
    /// Hidden string table: each string is handed back as "s" + key.
    /// </summary>
    internal static class LocalizedStrings
    {
        internal static string GetString(int key)
        {
            return "s" + key;
        }
    }
}
