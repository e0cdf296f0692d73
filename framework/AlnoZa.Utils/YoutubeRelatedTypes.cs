using AlnoZa.dlhpr_extern;

namespace AlnoZa.Utils
{
    /// <summary>
    /// The older name of MediaFormatHelper (its sort keys, popular entries and extensions are inherited), with the files a
    /// video is offered in.
    /// </summary>
    public class YoutubeRelatedTypes : MediaFormatHelper
    {
        /// <summary>One file a video is offered in.</summary>
        public class VideoFileInfo
        {
            public VideoFileInfo(uint frameWidth, uint frameHeight, ulong size, ulong id, WebMediaFormatType videoFormat, bool videoOnly)
            {
                FrameWidth = frameWidth;
                FrameHeight = frameHeight;
                Size = size;
                Id = id;
                VideoFormat = videoFormat;
                VideoOnly = videoOnly;
            }

            public uint FrameWidth { get; set; }
            public uint FrameHeight { get; set; }
            /// <summary>Bytes.</summary>
            public ulong Size { get; set; }
            public ulong Id { get; set; }
            public WebMediaFormatType VideoFormat { get; set; }
            /// <summary>A video stream with no sound, joined with an audio one.</summary>
            public bool VideoOnly { get; set; }

            /// <summary>"MP4 1280x720".</summary>
            public override string ToString()
            {
                string text = GetExtByFormat(VideoFormat).ToUpperInvariant();
                return FrameWidth > 0 && FrameHeight > 0 ? text + " " + FrameWidth + "x" + FrameHeight : text;
            }
        }
    }
}
