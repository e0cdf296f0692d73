namespace AlnoZa.Utils
{
    public static class DliItemInfoHelper
    {
        /// <summary>The info of a DliItem (DliItemInfo.TryParse).</summary>
        public static bool TryGetInfo(object item, out DliItemInfo info)
        {
            return DliItemInfo.TryParse(item, out info);
        }
    }
}
