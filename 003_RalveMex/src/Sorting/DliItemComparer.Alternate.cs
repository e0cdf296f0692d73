/*
 * Orders DliItem objects by one key chosen through SortKey, in the direction chosen through
 * SortOrder. Compare first works out an ascending result from either the item itself (title,
 * duration text) or the DliItemInfo held in its UserData, then keeps, negates or zeroes it
 * according to SortOrder. Both properties are read on every call, so a change takes effect at the
 * next sort. Any exception while reading a key makes that pair compare as equal.
 */
using System;
using System.Collections.Generic;
using AlnoZa.Utils;
using System.Windows.Forms;

namespace Sorting
{
    class DliItemComparer : IComparer<DliItem>
    {
        private YoutubeRelatedTypes.SortType _sortType;
        private SortOrder _sortOrder;

        /// <summary>
        /// A new comparer sorts ascending by Id until the caller changes either property.
        /// </summary>
        internal DliItemComparer()
        {
            SortOrder = SortOrder.Ascending;
            SortKey = YoutubeRelatedTypes.SortType.ById;
        }

        internal YoutubeRelatedTypes.SortType SortKey
        {
            get { return _sortType; }
            set { _sortType = value; }
        }

        internal SortOrder SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        #region IComparer Members

        public int Compare(DliItem x, DliItem y)
        {
            // A SortKey value with no case below leaves result at 0, so every pair compares equal.
            int result = 0;
            switch (SortKey)
            {
                case YoutubeRelatedTypes.SortType.ById:
                    try
                    {
                        // If UserData is not a DliItemInfo, as yields null and reading Id throws;
                        // the catch then treats the pair as equal.
                        DliItemInfo xDii = x.UserData as DliItemInfo;
                        DliItemInfo yDii = y.UserData as DliItemInfo;
                        result = xDii.Id.CompareTo(yDii.Id);
                    }
                    catch (Exception ex)
                    {
                        result = 0;
                    }
                    break;

                case YoutubeRelatedTypes.SortType.ByTitle:
                    // String.Compare is culture-sensitive and puts a null title before any
                    // non-null one; only the sign of its result is kept.
                    if (String.Compare(x.Title, y.Title) > 0)
                    {
                        result = 1;
                    }
                    else if (String.Compare(x.Title, y.Title) < 0)
                    {
                        result = -1;
                    }
                    else
                    {
                        // Returning early skips the SortOrder step, which gives the same value
                        // because negating zero is still zero.
                        return 0;
                    }
                    break;

                case YoutubeRelatedTypes.SortType.ByDuration:
                    try
                    {
                        // Duration is text such as "00:03:25", which parses to 205 total seconds;
                        // text that TimeSpan.Parse rejects, or a null Duration, throws and ends in
                        // 0.
                        TimeSpan xSomeTime = TimeSpan.Parse(x.Duration);
                        TimeSpan ySomeTime = TimeSpan.Parse(y.Duration);
                        double xSeconds = xSomeTime.TotalSeconds;
                        double ySeconds = ySomeTime.TotalSeconds;

                        if (xSeconds > ySeconds)
                        {
                            result = 1;
                        }
                        else if (xSeconds < ySeconds)
                        {
                            result = -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        result = 0;
                    }

                    break;

                case YoutubeRelatedTypes.SortType.BySize:
                    try
                    {
                        DliItemInfo xDii = x.UserData as DliItemInfo;
                        DliItemInfo yDii = y.UserData as DliItemInfo;
                        // Size is taken from whichever format GetSelectedFormat returns for each
                        // item, and the two sizes are compared as unsigned values.
                        ulong xSize = xDii.GetSelectedFormat().Size;
                        ulong ySize = yDii.GetSelectedFormat().Size;

                        if (xSize > ySize)
                        {
                            result = 1;
                        }
                        else if (xSize < ySize)
                        {
                            result = -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        result = 0;
                    }
                    break;

                case YoutubeRelatedTypes.SortType.ByUploadDate:
                    try
                    {
                        DliItemInfo xDii = x.UserData as DliItemInfo;
                        DliItemInfo yDii = y.UserData as DliItemInfo;
                        DateTime xUploadDate = xDii.UploadDate;
                        DateTime yUploadDate = yDii.UploadDate;

                        result = xUploadDate.CompareTo(yUploadDate);
                    }
                    catch (Exception ex)
                    {
                        result = 0;
                    }
                    break;

                case YoutubeRelatedTypes.SortType.ByDownloadDate:
                    try
                    {
                        DliItemInfo xDii = x.UserData as DliItemInfo;
                        DliItemInfo yDii = y.UserData as DliItemInfo;
                        DateTime xDownloadDate = xDii.DownloadDate;
                        DateTime yDownloadDate = yDii.DownloadDate;

                        result = xDownloadDate.CompareTo(yDownloadDate);
                    }
                    catch (Exception ex)
                    {
                        result = 0;
                    }
                    break;
            }

            // Descending negates the ascending result: an earlier upload date giving -1 becomes 1,
            // so the newer item sorts first. Any other SortOrder, such as None, returns 0 for
            // every pair.
            if (SortOrder == SortOrder.Ascending)
            {
                return result;
            }
            else if (SortOrder == SortOrder.Descending)
            {
                return (-1 * result);
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
