/*
 * Orders DliItem rows by one chosen column, ascending or descending. The caller sets SortColumnIdx
 * and SortOrder, then passes the comparer to a sort, and each Compare call reads both. Columns 0,
 * 3 and 4 first parse both items into DliItemInfo. If either parse fails, or the lookup throws,
 * the pair counts as equal instead of failing the sort.
 */
using System;
using System.Collections.Generic;
using AlnoZa.Utils;
using System.Windows.Forms;

namespace FreeYouTubeToiPodConverter
{
    class DliItemComparer
        : IComparer<DliItem>
    {
        internal DliItemComparer()
        {
            SortOrder = SortOrder.Ascending;
            // -1 matches no case in Compare, so every pair compares equal until a column is
            // chosen.
            SortColumnIdx = -1;
        }

        int sortColumnIdx;
        internal int SortColumnIdx
        {
            get { return sortColumnIdx; }
            set { sortColumnIdx = value; }
        }

        SortOrder sortOrder;
        internal SortOrder SortOrder
        {
            get { return sortOrder; }
            set { sortOrder = value; }
        }

        /// <summary>
        /// Builds n from the column's value in ascending sense, then applies the sort order at the
        /// end. A negative result places e before m.
        /// </summary>
        public int Compare(DliItem e, DliItem m)
        {
            int n = 0;
            DliItemInfo r;
            DliItemInfo o;
            switch (SortColumnIdx)
            {
                case 0:
                    if (DliItemInfo.TryParse(e, out r) && DliItemInfo.TryParse(m, out o))
                    {
                        try
                        {
                            var g = r.Id;
                            n = g.CompareTo(o.Id);
                        }
                        catch (Exception) { n = 0; }
                    }
                    else
                        n = 0;
                    break;
                case 1:
                    {
                        int c = e.Title.CompareTo(m.Title);
                        // Clamping to -1, 0 or 1 keeps the later negation for descending order
                        // from overflowing.
                        n = c < 0 ? -1 : (c > 0 ? 1 : 0);
                    }
                    break;
                case 2:
                    try
                    {
                        // Durations are whole seconds, e.g. 205 for 0:03:25.
                        TimeSpan first = TimeSpan.FromSeconds(e.Duration);
                        double t = first.TotalSeconds;
                        TimeSpan second = TimeSpan.FromSeconds(m.Duration);
                        double u = second.TotalSeconds;
                        // Compares total seconds; for example, 205 against 90 gives 1. If a
                        // duration is out of range, FromSeconds throws, and the catch leaves the
                        // pair equal.
                        n = t < u ? -1 : (t > u ? 1 : 0);
                    }
                    catch (Exception) { n = 0; }
                    break;
                case 3:
                    if (DliItemInfo.TryParse(e, out r) && DliItemInfo.TryParse(m, out o))
                    {
                        try
                        {
                            // Compares the sizes of each item's selected format.
                            var v = r.GetSelectedFormat().Size;
                            var w = o.GetSelectedFormat().Size;
                            n = v < w ? -1 : (v > w ? 1 : 0);
                        }
                        catch (Exception) { n = 0; }
                    }
                    else
                        n = 0;
                    break;
                case 4:
                    if (DliItemInfo.TryParse(e, out r) && DliItemInfo.TryParse(m, out o))
                    {
                        try
                        {
                            DateTime uploaded = r.UploadDate;
                            n = uploaded.CompareTo(o.UploadDate);
                        }
                        catch (Exception) { n = 0; }
                    }
                    else
                        n = 0;
                    break;
                default:
                    n = 0;
                    break;
            }

            // Descending flips the sign. Any other SortOrder value, such as None, makes every pair
            // equal.
            if (SortOrder == SortOrder.Ascending)
                return n;
            if (SortOrder == SortOrder.Descending)
                return -n;
            return 0;
        }
    }
}
