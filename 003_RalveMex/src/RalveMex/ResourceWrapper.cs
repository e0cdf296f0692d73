namespace RalveMex
{
    /// <summary>
    /// Button images of the second window version, looked up by name in the window resources.
    /// </summary>
    internal static class ResourceWrapper
    {
        internal static object GetResourceObject(string name)
        {
            return Resources.ResourceManager.GetObject(name);
        }
    }

    /// <summary>
    /// Error texts of the link-parsing step: the text of a code, or the general one.
    /// </summary>
    internal static class cParsingPage
    {
        internal static string GetLastError(uint code)
        {
            return DownloadHelpers.DownloadUtilities.GetErrorMessage(code);
        }

        internal static string GetLastError()
        {
            return "Unknown error";
        }
    }
}
