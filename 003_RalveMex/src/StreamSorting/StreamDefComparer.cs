/*
 * Orders the stream definitions offered for a video by size, frame dimensions or format. Compare
 * picks one key scheme: two audio streams are ranked by Size, FormatFirst ranks differing
 * VideoFormat values first, and FrameFirst and SizeFirst select Size and frame-dimension
 * comparisons. The three flags are public state set before sorting. The sortOrder field is
 * assigned only in the constructor, to Descending, so Compare always returns the negated result.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using static AlnoZa.Utils.VssHelpers;

namespace StreamSorting
{
    /// <summary>
    /// Compares the streams offered for a video
    /// </summary>
    internal class StreamDefComparer : IComparer<StreamDef>
    {
        #region Private members

        /// <summary>
        /// Sort order
        /// </summary>
        private SortOrder sortOrder;

        /// <summary>
        /// Compare streams by size
        /// </summary>
        private bool frameFirst;

        /// <summary>
        /// Compare streams by frame dimensions
        /// </summary>
        private bool sizeFirst;

        /// <summary>
        /// Compare streams by video format first
        /// </summary>
        private bool formatFirst;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamDefComparer"/> class.
        /// </summary>
        internal StreamDefComparer()
        {
            // With only SizeFirst on, a new comparer ranks by frame height and then width, tallest
            // first after the descending negation.
            this.sortOrder = SortOrder.Descending;
            this.SizeFirst = true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether FrameFirst
        /// </summary>
        public bool FrameFirst
        {
            // When true, Compare ranks streams by Size rather than by any frame dimension.
            get
            {
                return this.frameFirst;
            }

            set
            {
                this.frameFirst = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SizeFirst
        /// </summary>
        public bool SizeFirst
        {
            // When true, Compare ranks by FrameHeight, and outside the FormatFirst branch also by
            // FrameWidth when heights are equal.
            get
            {
                return this.sizeFirst;
            }

            set
            {
                this.sizeFirst = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether FormatFirst
        /// </summary>
        public bool FormatFirst
        {
            // When true and the two formats differ, the format values decide before any size or
            // frame comparison.
            get
            {
                return this.formatFirst;
            }

            set
            {
                this.formatFirst = value;
            }
        }

        #endregion

        #region Implementation of IComparer<StreamDef>

        /// <summary>
        /// Compare
        /// </summary>
        /// <param name="a">
        /// The first stream
        /// </param>
        /// <param name="b">
        /// The second stream
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int Compare(StreamDef a, StreamDef b)
        {
            int result = 0;

            // Only a pair in which both streams are audio takes this path and is ranked by Size
            // alone; a single audio stream against a video one falls through to the branches
            // below.
            if (a.VideoFormat == b.VideoFormat && a.VideoFormat == AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
            {
                if (a.Size < b.Size)
                {
                    result = -1;
                }
                else if (a.Size > b.Size)
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                }
            }
            else if (this.FormatFirst)
            {
                // For differing formats, the larger of two positive enum values gets -1; otherwise
                // a zero value in a gets -1 and every remaining case gets 1. Example: values 3 and
                // 2 give -1, negated to 1, so the stream with 2 sorts first.
                if (a.VideoFormat != b.VideoFormat)
                {
                    if ((int) a.VideoFormat > 0 && (int) b.VideoFormat > 0)
                    {
                        if ((int) a.VideoFormat > (int) b.VideoFormat)
                        {
                            result = -1;
                        }
                        else
                        {
                            result = 1;
                        }
                    }
                    else if ((int) a.VideoFormat == 0)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    // For the same format both flags may run, and the height comparison below
                    // overwrites the Size result, so with both set Size is ignored even when
                    // heights are equal.
                    if (this.FrameFirst)
                    {
                        if (a.Size < b.Size)
                        {
                            result = -1;
                        }
                        else if (a.Size > b.Size)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }

                    if (this.SizeFirst)
                    {
                        if (a.FrameHeight < b.FrameHeight)
                        {
                            result = -1;
                        }
                        else if (a.FrameHeight > b.FrameHeight)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }
            }
            else
            {
                // Height decides first and width breaks ties; 1280x720 against 1920x1080 gives -1,
                // returned as 1, so the larger frame sorts first.
                if (this.SizeFirst)
                {
                    if (a.FrameHeight < b.FrameHeight)
                    {
                        result = -1;
                    }
                    else if (a.FrameHeight > b.FrameHeight)
                    {
                        result = 1;
                    }
                    else if (a.FrameWidth < b.FrameWidth)
                    {
                        result = -1;
                    }
                    else if (a.FrameWidth > b.FrameWidth)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }

                // The Size comparison runs last here, so with both flags set it replaces the frame
                // result; this is the reverse of the order in the FormatFirst branch.
                if (this.FrameFirst)
                {
                    if (a.Size < b.Size)
                    {
                        result = -1;
                    }
                    else if (a.Size > b.Size)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }

            switch (this.sortOrder)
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
    }
}
