/*
 * Compares two VideoFileInfo items for sorting. When SortBySize is set and their VideoFormat
 * values differ, VideoFormat decides; otherwise the Size and FrameHeight comparisons apply. The
 * raw result is then negated, because the sort order is Descending.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoZa.Utils;
using static AlnoZa.Utils.YoutubeRelatedTypes;

namespace VideoSorting
{
	class VideoFileComparer: IComparer<VideoFileInfo>
	{
		/// <summary>
		/// Set only in the constructor, to Descending, so Compare negates every raw result.
		/// </summary>
		private SortOrder _orderOfSort;
		private bool _sortList;
		private bool _sortByQuality;
		private bool _sortBySize;

		public bool SortList { get { return _sortList; } set { _sortList = value; } }
		public bool SortByQuality { get { return _sortByQuality; } set { _sortByQuality = value; } }
		public bool SortBySize { get { return _sortBySize; } set { _sortBySize = value; } }

		internal VideoFileComparer()
		{
			_orderOfSort = SortOrder.Descending;

			SortBySize = true;
			SortByQuality = true;
		}

		public int Compare(VideoFileInfo x, VideoFileInfo y)
		{
			int result = 0;

			// Example: formats 5 and 3 give -1 here, which becomes 1 after negation, so x sorts
			// after y.
			if (SortBySize && x.VideoFormat != y.VideoFormat)
			{
				if (x.VideoFormat > 0 && y.VideoFormat > 0)
				{
					result = (x.VideoFormat > y.VideoFormat) ? -1 : 1;
				}
				else
				{
					// When either format is not positive, x gets -1 only if its format is zero.
					result = (x.VideoFormat == 0) ? -1 : 1;
				}
			}
			else
			{
				if (SortList)
				{
					if (x.Size < y.Size)
					{
						result = -1;
					}
					else if (x.Size > y.Size)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}

				// With both flags set, FrameHeight overwrites the Size result, so Size decides
				// only when SortByQuality is off.
				if (SortByQuality)
				{
					if (x.FrameHeight < y.FrameHeight)
					{
						result = -1;
					}
					else if (x.FrameHeight > y.FrameHeight)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}

			// Ascending returns the raw result, and any other SortOrder value returns 0, so every
			// pair counts as equal.
			if (_orderOfSort == SortOrder.Ascending)
			{

			}
			else if (_orderOfSort == SortOrder.Descending)
			{
				return -result;
			}
			else
			{
				return 0;
			}

			return result;
		}
	}
}
