namespace Launcher
{
    /// <summary>
    /// Hidden string table of the launcher: each string is handed back as "s" + key.
    /// </summary>
    internal static class LauncherStrings
    {
        internal static string Get(int key)
        {
            return "s" + key;
        }
    }
}
