namespace AppHost
{
    /// <summary>
    /// Host start-up hooks (the launcher's before the first window, the playlist window's when it
    /// opens); nothing needs preparing here.
    /// </summary>
    internal static class Bootstrap
    {
        internal static void r1ohv0gzPGZSI()
        {
        }

        internal static void Initialize()
        {
        }
    }
}
