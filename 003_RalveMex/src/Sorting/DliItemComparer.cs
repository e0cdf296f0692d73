/*
 * Orders download-list items for a list view sort: SortKind chooses which value of two DliItem
 * entries is compared, and Direction then keeps or negates that result. Size, the two dates and
 * VideoIndex are read from the DliItemInfo attached as each item's UserData, while title and
 * duration come from the item itself. Both properties are plain settable state, so a caller sets
 * them before sorting and every later Compare call uses them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoZa.Utils;

namespace Sorting
{
    /// <summary>
    /// Compares the items of the download list
    /// </summary>
    internal partial class DliItemComparer : IComparer<DliItem>
    {
        #region Private members

        /// <summary>
        /// Sort kind
        /// </summary>
        private MediaFormatHelper.SortType sortKind;

        /// <summary>
        /// Sort direction
        /// </summary>
        private SortOrder direction;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DliItemComparer"/> class.
        /// </summary>
        internal DliItemComparer()
        {
            // A new comparer sorts by VideoIndex, smallest first, until the caller sets other
            // values.
            this.Direction = SortOrder.Ascending;
            this.SortKind = MediaFormatHelper.SortType.ById;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the sort kind
        /// </summary>
        internal MediaFormatHelper.SortType SortKind
        {
            get
            {
                return this.sortKind;
            }

            set
            {
                this.sortKind = value;
            }
        }

        /// <summary>
        /// Gets or sets the sort direction
        /// </summary>
        internal SortOrder Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                this.direction = value;
            }
        }

        #endregion

        #region Implementation of IComparer<DliItem>

        /// <summary>
        /// Compare
        /// </summary>
        /// <param name="a">
        /// The first item
        /// </param>
        /// <param name="b">
        /// The second item
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int Compare(DliItem a, DliItem b)
        {
            int result = 0;

            // The as casts give null when UserData holds no DliItemInfo; the dereferences in the
            // try blocks below then throw and are caught, so such items compare as equal on every
            // key drawn from the info.
            DliItemInfo infoA = a.UserData as DliItemInfo;
            DliItemInfo infoB = b.UserData as DliItemInfo;

            switch (this.SortKind)
            {
                // Sizes are compared by hand to give -1, 0 or 1, and a missing info or selected
                // format lands in the catch and yields 0. Example: sizes 500 and 2000 give -1, so
                // the first item sorts ahead when ascending.
                case MediaFormatHelper.SortType.BySize:
                    try
                    {
                        ulong sizeA = infoA.GetSelectedFormat().Size;
                        ulong sizeB = infoB.GetSelectedFormat().Size;

                        if (sizeA < sizeB)
                        {
                            result = -1;
                        }
                        else if (sizeA > sizeB)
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

                case MediaFormatHelper.SortType.ByUploadDate:
                    try
                    {
                        result = infoA.UploadDate.CompareTo(infoB.UploadDate);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }

                    break;

                case MediaFormatHelper.SortType.ByDownloadDate:
                    try
                    {
                        result = infoA.DownloadDate.CompareTo(infoB.DownloadDate);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }

                    break;

                case MediaFormatHelper.SortType.ById:
                    try
                    {
                        result = infoA.VideoIndex.CompareTo(infoB.VideoIndex);
                    }
                    catch (Exception)
                    {
                        result = 0;
                    }

                    break;

                case MediaFormatHelper.SortType.ByTitle:
                    // CompareTitles runs twice for an unequal pair, and its sign is mapped to -1,
                    // 0 or 1. This case has no try, so an exception from CompareTitles reaches the
                    // caller.
                    if (CompareTitles(a.Title, b.Title) < 0)
                    {
                        result = -1;
                    }
                    else if (CompareTitles(a.Title, b.Title) > 0)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    break;

                case MediaFormatHelper.SortType.ByDuration:
                    // Duration is a double; when either value is NaN neither test below holds, so
                    // the pair counts as equal.
                    double durationA = a.Duration;
                    double durationB = b.Duration;

                    if (durationA < durationB)
                    {
                        result = -1;
                    }
                    else if (durationA > durationB)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    break;

                // Any other sort kind makes every pair equal, so the sort imposes no order.
                default:
                    result = 0;
                    break;
            }

            // Descending negates the result, so 1 becomes -1; any other SortOrder value, such as
            // None, returns 0 for every pair.
            switch (this.Direction)
            {
                case SortOrder.Ascending:
                    return result;
                case SortOrder.Descending:
                    return -result;
                default:
                    return 0;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Compares two titles
        /// </summary>
        /// <param name="first">
        /// The first title
        /// </param>
        /// <param name="second">
        /// The second title
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal static int CompareTitles(object first, object second)
        {
            // The casts throw InvalidCastException for titles that are not strings. A null first
            // title throws, while a null second title makes CompareTo return a positive value.
            // String.CompareTo uses the current culture's rules, so the order can differ between
            // cultures.
            return ((string)first).CompareTo((string)second);
        }

        #endregion
    }
}
