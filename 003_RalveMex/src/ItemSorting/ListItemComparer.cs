/*
 * Orders DliItem rows by one of five columns chosen through SetSortColumn, and negates the result
 * when the sort order is descending. Columns 0, 3 and 4 compare details fetched through
 * ItemData.ItemInfoLookup, while columns 1 and 2 read the item's own Title and Duration. A failed
 * lookup, a caught exception or an unknown column gives 0, so the pair counts as equal instead of
 * stopping the sort. Compare reads the column and order on every call, so set both before a sort
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace ItemSorting
{
    class ListItemComparer : IComparer<DliItem>
    {
        /// <summary>
        /// -1 matches no case and falls to default, so every pair compares equal until a column is
        /// set.
        /// </summary>
        int sortColumn = -1;
        SortOrder sortOrder = SortOrder.Ascending;

        internal int GetSortColumn()
        {
            return sortColumn;
        }

        internal void SetSortColumn(int column)
        {
            sortColumn = column;
        }

        internal SortOrder GetSortOrder()
        {
            return sortOrder;
        }

        internal void SetSortOrder(SortOrder order)
        {
            sortOrder = order;
        }

        public int Compare(DliItem x, DliItem y)
        {
            // Starting at 0 means a break after a failed lookup leaves the pair equal.
            int result = 0;
            DliItemInfo first;
            DliItemInfo second;

            switch (GetSortColumn())
            {
                case 0:
                    // Because of short-circuiting, y is looked up only if x was found, and a miss
                    // on either breaks with result 0.
                    if (!ItemData.ItemInfoLookup.TryGetItemInfo(x, out first) || !ItemData.ItemInfoLookup.TryGetItemInfo(y, out second))
                    {
                        break;
                    }

                    try
                    {
                        result = first.Id.CompareTo(second.Id);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;

                case 1:
                    // Reduces the string comparison to -1, 0 or 1; for example, a raw -5 becomes
                    // -1.
                    if (CompareStrings(x.Title, y.Title) < 0)
                    {
                        result = -1;
                    }
                    else if (CompareStrings(x.Title, y.Title) > 0)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    break;

                case 2:
                    try
                    {
                        // For example, "00:03:30" parses to 210 seconds. Text that cannot be
                        // parsed throws, and the catch below turns that into 0.
                        TimeSpan firstDuration = ParseDuration(x.Duration);
                        double firstSeconds = firstDuration.TotalSeconds;
                        TimeSpan secondDuration = ParseDuration(y.Duration);
                        double secondSeconds = secondDuration.TotalSeconds;
                        if (firstSeconds < secondSeconds)
                        {
                            result = -1;
                        }
                        else if (firstSeconds > secondSeconds)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;

                case 3:
                    if (!ItemData.ItemInfoLookup.TryGetItemInfo(x, out first) || !ItemData.ItemInfoLookup.TryGetItemInfo(y, out second))
                    {
                        break;
                    }

                    try
                    {
                        // Sizes are ulong, so they are ordered with < and > instead of
                        // subtraction, which would wrap below zero.
                        ulong firstSize = first.GetSelectedFormat().Size;
                        ulong secondSize = second.GetSelectedFormat().Size;
                        if (firstSize < secondSize)
                        {
                            result = -1;
                        }
                        else if (firstSize > secondSize)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }

                    break;

                case 4:
                    if (!ItemData.ItemInfoLookup.TryGetItemInfo(x, out first) || !ItemData.ItemInfoLookup.TryGetItemInfo(y, out second))
                    {
                        break;
                    }

                    try
                    {
                        // Ordering comes from the CompareTo of the UploadDate type. An exception
                        // there counts as equal.
                        result = first.UploadDate.CompareTo(second.UploadDate);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }
                    break;

                default:
                    result = 0;
                    break;
            }

            // Ascending returns the column result unchanged.
            if (GetSortOrder() == SortOrder.Ascending)
            {
                return result;
            }

            // Descending flips the sign, so 1 becomes -1. Any other order, such as None, reaches
            // the final return 0, so no rows move.
            if (GetSortOrder() == SortOrder.Descending)
            {
                return -result;
            }

            return 0;
        }

        internal static int CompareStrings(object first, object second)
        {
            // String.CompareTo uses the current culture. A null second value sorts first, but a
            // null first value throws, and case 1 does not catch that.
            return ((string)first).CompareTo((string)second);
        }

        internal static TimeSpan ParseDuration(object duration)
        {
            // TimeSpan.Parse throws on null or badly formed text. Case 2's catch handles that.
            return TimeSpan.Parse((string)duration);
        }
    }
}
