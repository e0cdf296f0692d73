/*
 * Sorts DliItem entries by one key at a time, chosen from title, duration, size, upload date,
 * download date or id, in ascending or descending order. Compare reads each item's UserData as a
 * DliItemInfo for the keys stored there, works out a sign for the chosen key, then flips it for
 * descending. The sort type and direction are fields that every Compare call reads, so set them
 * before a sort starts and leave them alone while it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace DliItemSorting
{
    internal class DliItemComparer : IComparer<DliItem>
    {
        private MediaFormatHelper.SortType m_sortType;
        private SortOrder m_sortOrder;

        /// <summary>
        /// A new comparer sorts by id in ascending order until the setters are called.
        /// </summary>
        internal DliItemComparer()
        {
            SetSortDirection(SortOrder.Ascending);
            SetSortType(MediaFormatHelper.SortType.ById);
        }

        internal MediaFormatHelper.SortType GetSortType()
        {
            return m_sortType;
        }

        internal void SetSortType(MediaFormatHelper.SortType value)
        {
            m_sortType = value;
        }

        internal SortOrder GetSortDirection()
        {
            return m_sortOrder;
        }

        internal void SetSortDirection(SortOrder value)
        {
            m_sortOrder = value;
        }

        public int Compare(DliItem x, DliItem y)
        {
            int result = 0;
            // `as` yields null when UserData is not a DliItemInfo, so the size, date and id
            // branches throw inside their try blocks and treat the pair as equal. The title and
            // duration branches never read these values.
            DliItemInfo infox = x.UserData as DliItemInfo;
            DliItemInfo infoy = y.UserData as DliItemInfo;

            switch (GetSortType())
            {
                case MediaFormatHelper.SortType.ByTitle:
                    // Any negative or positive CompareTo result is clamped to -1 or 1 here, for
                    // example -5 becomes -1.
                    int titleResult = CompareTitles(x.Title, y.Title);
                    if (titleResult < 0)
                        result = -1;
                    else if (titleResult > 0)
                        result = 1;
                    break;
                case MediaFormatHelper.SortType.ByDuration:
                    // If either duration is NaN, both tests are false and the pair counts as
                    // equal.
                    double dx = x.Duration;
                    double dy = y.Duration;
                    if (dx < dy)
                        result = -1;
                    else if (dx > dy)
                        result = 1;
                    break;
                case MediaFormatHelper.SortType.BySize:
                    try
                    {
                        // If either info or its selected format is missing, the exception is
                        // caught and the two items count as equal. They keep no defined order
                        // relative to each other.
                        ulong sx = infox.GetSelectedFormat().Size;
                        ulong sy = infoy.GetSelectedFormat().Size;
                        if (sx < sy)
                            result = -1;
                        else if (sx > sy)
                            result = 1;
                        else
                            result = 0;
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;
                case MediaFormatHelper.SortType.ByUploadDate:
                    try
                    {
                        result = infox.UploadDate.CompareTo(infoy.UploadDate);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;
                case MediaFormatHelper.SortType.ByDownloadDate:
                    try
                    {
                        result = infox.DownloadDate.CompareTo(infoy.DownloadDate);
                    }
                    catch(Exception)
                    {
                        result = 0;
                    }
                    break;
                case MediaFormatHelper.SortType.ById:
                    try
                    {
                        result = infox.Id.CompareTo(infoy.Id);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;
                // Sort types without a case compare as equal, so the sort algorithm alone decides
                // their order.
                default:
                    result = 0;
                    break;
            }

            // Descending negates the result: ids 3 and 7 give -1 ascending and 1 descending, which
            // puts 7 first. Any other SortOrder, such as None, makes every pair equal.
            if (GetSortDirection() == SortOrder.Ascending)
            {
                return result;
            }
            else if (GetSortDirection() == SortOrder.Descending)
            {
                return (-result);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Both arguments must be strings or null: any other type throws InvalidCastException, and
        /// a null x throws on CompareTo. The comparison is culture-sensitive.
        /// </summary>
        internal static int CompareTitles(object x, object y)
        {
            return ((string)x).CompareTo((string)y);
        }
    }
}
