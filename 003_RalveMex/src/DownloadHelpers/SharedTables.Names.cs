using AlnoZa.dlhpr_extern;

namespace DownloadHelpers
{
    /// <summary>
    /// The names under which the second window version calls these helpers.
    /// </summary>
    internal static partial class SharedTables
    {
        internal static string ConvertCode(uint code)
        {
            return GetEncodedErrorStr(code);
        }

        internal static bool IsSupportedUrlType(UrlType urlType)
        {
            return UrlIsCrawlable(urlType);
        }

        internal static void CloseHelperObject(object fileName)
        {
            OpenFileInShell(fileName);
        }
    }
}
