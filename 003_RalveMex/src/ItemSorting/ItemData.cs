using AlnoZa.Utils;

namespace ItemSorting
{
    /// <summary>
    /// Looks up a list entry's details.
    /// </summary>
    internal static class ItemData
    {
        internal static class ItemInfoLookup
        {
            /// <summary>False when the entry carries no details.</summary>
            internal static bool TryGetItemInfo(DliItem item, out DliItemInfo info)
            {
                info = item == null ? null : item.UserData as DliItemInfo;
                return info != null;
            }
        }
    }
}
