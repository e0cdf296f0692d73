namespace AppHost
{
    /// <summary>
    /// Host start-up hooks (the launcher's before the first window, the playlist window's when it
    /// opens); nothing needs preparing here.
    /// </summary>
    internal static class Bootstrap
    {
        internal static void BeforeFirstWindow()
        {
        }

        internal static void Initialize()
        {
        }
    }
}
