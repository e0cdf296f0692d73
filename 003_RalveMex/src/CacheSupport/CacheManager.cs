namespace CacheSupport
{
    /// <summary>
    /// Shared-state hooks the option and playlist windows call; nothing is cached here.
    /// </summary>
    internal static class CacheManager
    {
        internal static void Initialize()
        {
        }

        internal static void ReleaseResources()
        {
        }
    }
}
