/*
 * Orders video file entries for sorting. When format sorting is on and formats differ, it ranks by
 * numeric format value; otherwise it ranks by size and frame height, then flips the sign for the
 * sort order. The flags are read on every call, so the setters change later comparisons.
 */
namespace VideoFileSorting {
    using static AlnoZa.Utils.YoutubeRelatedTypes;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class VideoFileComparer : IComparer<VideoFileInfo> {
        /// <summary>
        /// Only the constructor assigns this, to Descending, so Compare always returns the negated
        /// result.
        /// </summary>
        private SortOrder sortOrder;

        private bool sortBySize;

        private bool sortByFrameHeight;

        private bool sortByFormat;

        public bool GetSortBySize() {
            return sortBySize;
        }

        public void SetSortBySize(bool e) {
            sortBySize = e;
        }
        public bool GetSortByFrameHeight() {
            return sortByFrameHeight;
        }
        public void SetSortByFrameHeight(bool e) {
            sortByFrameHeight = e;
        }
        public bool GetSortByFormat() {
            return sortByFormat;
        }
        public void SetSortByFormat(bool e) {
            sortByFormat = e;
        }

        /// <summary>
        /// Defaults to comparing by format and frame height, with size off.
        /// </summary>
        internal VideoFileComparer() {
            sortOrder = SortOrder.Descending;

            SetSortByFormat(true);
            SetSortByFrameHeight(true);
        }
        public int Compare(VideoFileInfo e, VideoFileInfo m) {
            int result = 0;

            if (GetSortByFormat() && e.VideoFormat != m.VideoFormat) {
                int leftFormat = Convert.ToInt32(e.VideoFormat);
                int rightFormat = Convert.ToInt32(m.VideoFormat);

                // A format value of zero or below on either side skips the numeric comparison:
                // left 0 and right 3 gives -1, which Descending turns into 1.
                if (leftFormat <= 0 || rightFormat <= 0) {
                    result = leftFormat == 0 ? -1 : 1;
                } else {
                    // Left 5 and right 3 gives -1, which is returned as 1.
                    result = leftFormat > rightFormat ? -1 : 1;
                }
            } else {
                if (GetSortBySize()) {
                    if (e.Size < m.Size) {
                        result = -1;
                    } else {
                        result = e.Size > m.Size ? 1 : 0;
                    }
                }

                // This overwrites the size result, so size only decides the order when
                // frame-height sorting is off.
                if (GetSortByFrameHeight()) {
                    if (e.FrameHeight < m.FrameHeight) {
                        result = -1;
                    } else {
                        result = e.FrameHeight > m.FrameHeight ? 1 : 0;
                    }
                }
            }

            if (this.sortOrder == SortOrder.Ascending) {
                return result;
            }

            if (this.sortOrder == SortOrder.Descending) {
                return -result;
            }

            return 0;
        }
    }
}
