using AlnoZa.Utils;

namespace YoutubeDownloader.Persistence
{
    /// <summary>
    /// Looks up a queue item's details.
    /// </summary>
    internal static class QueueItemData
    {
        internal static class ItemInfoLookup
        {
            /// <summary>False when the item carries no details.</summary>
            internal static bool TryGetItemInfo(DliItem item, out DliItemInfo info)
            {
                info = item == null ? null : item.UserData as DliItemInfo;
                return info != null;
            }
        }
    }
}
