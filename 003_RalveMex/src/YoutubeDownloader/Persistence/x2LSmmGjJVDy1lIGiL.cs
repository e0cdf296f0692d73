using AlnoZa.Utils;

namespace YoutubeDownloader.Persistence
{
    /// <summary>
    /// Looks up a queue item's details.
    /// </summary>
    internal static class x2LSmmGjJVDy1lIGiL
    {
        internal static class y1G2v049FjIWBV7Bpa
        {
            /// <summary>False when the item carries no details.</summary>
            internal static bool NQYbJFDuGl(DliItem item, out DliItemInfo info)
            {
                info = item == null ? null : item.UserData as DliItemInfo;
                return info != null;
            }
        }
    }
}
