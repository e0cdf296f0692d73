/*
 * Ranks stream definitions, usually so that the biggest or highest-resolution ones come first,
 * because the constructor sets the direction to descending and nothing else in the class changes
 * it. Two audio streams are always ranked by size. Otherwise the three flags choose the key: with
 * audioFirst on, streams of different formats are ranked by format value, and streams of the same
 * format fall through to the size and frame-height keys. The flags are shared state read on every
 * Compare. When formatFirst and sizeFirst are both on, the frame result overwrites the size
 * result.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.dlhpr_extern;
using AlnoZa.Utils;

namespace VideoStreamSorting
{
    internal class StreamComparer : IComparer<VssHelpers.StreamDef>
    {
        /// <summary>
        /// Set only in the constructor, so each raw result below is negated before it is returned.
        /// </summary>
        private SortOrder m_sortOrder;
        private bool m_formatFirst;
        private bool m_sizeFirst;
        private bool m_audioFirst;

        public bool GetFormatFirst()
        {
            return m_formatFirst;
        }

        public void SetFormatFirst(bool value)
        {
            m_formatFirst = value;
        }

        public bool GetSizeFirst()
        {
            return m_sizeFirst;
        }

        public void SetSizeFirst(bool value)
        {
            m_sizeFirst = value;
        }

        public bool GetAudioFirst()
        {
            return m_audioFirst;
        }

        public void SetAudioFirst(bool value)
        {
            m_audioFirst = value;
        }

        /// <summary>
        /// formatFirst and audioFirst start false, so by default streams are ranked by frame size,
        /// largest first.
        /// </summary>
        internal StreamComparer()
        {
            m_sortOrder = SortOrder.Descending;
            SetSizeFirst(true);
        }

        public int Compare(VssHelpers.StreamDef x, VssHelpers.StreamDef y)
        {
            int result = 0;

            if (x.VideoFormat == y.VideoFormat && x.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
            {
                if (x.Size < y.Size)
                    result = -1;
                else if (x.Size > y.Size)
                    result = 1;
            }
            else if (m_audioFirst && x.VideoFormat != y.VideoFormat)
            {
                // If either format is zero or negative, x gets -1 only when its format is exactly
                // 0. For example x=0, y=2 gives -1, which becomes 1 after negation.
                if (x.VideoFormat <= 0 || y.VideoFormat <= 0)
                {
                    if (x.VideoFormat == 0)
                        result = -1;
                    else
                        result = 1;
                }
                else if (x.VideoFormat > y.VideoFormat)
                    result = -1;
                else
                    result = 1;
            }
            else if (m_audioFirst)
            {
                if (m_formatFirst)
                {
                    if (x.Size < y.Size)
                        result = -1;
                    else if (x.Size > y.Size)
                        result = 1;
                    else
                        result = 0;
                }

                // In this branch only FrameHeight counts, so equal heights compare equal even when
                // the widths differ.
                if (m_sizeFirst)
                {
                    if (x.FrameHeight < y.FrameHeight)
                        result = -1;
                    else if (x.FrameHeight > y.FrameHeight)
                        result = 1;
                    else
                        result = 0;
                }
            }
            else
            {
                if (m_formatFirst)
                {
                    if (x.Size < y.Size)
                        result = -1;
                    else if (x.Size > y.Size)
                        result = 1;
                    else
                        result = 0;
                }

                if (m_sizeFirst)
                {
                    // Height decides first and width breaks ties. For example, 1280x720 against
                    // 1920x1080 gives -1, which after negation puts 1080 first.
                    if (x.FrameHeight < y.FrameHeight)
                        result = -1;
                    else if (x.FrameHeight > y.FrameHeight)
                        result = 1;
                    else if (x.FrameWidth < y.FrameWidth)
                        result = -1;
                    else if (x.FrameWidth > y.FrameWidth)
                        result = 1;
                    else
                        result = 0;
                }
            }

            if (m_sortOrder == SortOrder.Ascending)
            {
                return result;
            }

            if (m_sortOrder == SortOrder.Descending)
            {
                return -result;
            }

            // Any order other than ascending or descending makes every pair compare equal.
            return 0;
        }
    }
}
